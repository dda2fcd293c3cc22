/*
 * The REST client of the game's backend at Configuration.ServerUrl. Invoke sends the request at once
 * and waits for it on a coroutine, so the answer comes back on the frame loop: the response code
 * from the HTTP status or the failed connection, and on OK the body parsed into T (else default);
 * the body as text, or the connection's error, stays in lastParsedText. GET data goes in the query
 * string, other methods send it as a JSON body. The session headers set with SetSessionHeader go
 * along with every request; headers given to one request replace those of the same name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Sticky.Utils;
using Sticky.Utils.Services;

public static class Web
{
	public enum RequestMethod
	{
		GET,
		POST,
		PUT
	}

	public enum ResponseCode
	{
		OK,
		NO_NETWORK_CONNECTION,
		UNABLE_TO_CONNECT_TO_SERVER,
		INTERNAL_ERROR,
		REQUEST_ERROR
	}

	private static readonly HttpClient client = new HttpClient();
	private static readonly Dictionary<string, string> sessionHeaders = new Dictionary<string, string>();

	public static string lastParsedText { get; private set; }

	public static void SetSessionHeader(string key, string value)
	{
		if (value == null)
		{
			sessionHeaders.Remove(key);
		}
		else
		{
			sessionHeaders[key] = value;
		}
	}

	public static void Invoke(string path, object data, Action<ResponseCode> callback, RequestMethod method = RequestMethod.GET)
	{
		Invoke<object>(path, data, (code, response) => callback(code), method);
	}

	public static void Invoke<T>(string path, object data, Action<ResponseCode, T> callback, RequestMethod method = RequestMethod.GET, Dictionary<string, string> headers = null)
	{
		var query = new List<string>();
		if (method == RequestMethod.GET && data != null)
		{
			foreach (DictionaryEntry entry in (IDictionary)data)
			{
				query.Add(Uri.EscapeDataString(entry.Key.ToString()) + "=" + Uri.EscapeDataString(Convert.ToString(entry.Value, CultureInfo.InvariantCulture)));
			}
		}
		var request = new HttpRequestMessage(new HttpMethod(method.ToString()), Configuration.ServerUrl + path + (query.Count > 0 ? "?" + string.Join("&", query) : ""));
		if (method != RequestMethod.GET && data != null)
		{
			request.Content = new StringContent(JSON.JsonEncode(data), Encoding.UTF8, "application/json");
		}
		foreach (var header in sessionHeaders.Concat(headers ?? new Dictionary<string, string>()))
		{
			request.Headers.Remove(header.Key);
			request.Headers.Add(header.Key, header.Value);
		}
		ServiceLocator.Instance.Get<CoroutineService>().StartCoroutine(Answer(Send(request), callback), client);
	}

	private static async Task<KeyValuePair<int, string>> Send(HttpRequestMessage request)
	{
		using (var response = await client.SendAsync(request))
		{
			return new KeyValuePair<int, string>((int)response.StatusCode, await response.Content.ReadAsStringAsync());
		}
	}

	private static IEnumerator Answer<T>(Task<KeyValuePair<int, string>> request, Action<ResponseCode, T> callback)
	{
		while (!request.IsCompleted)
		{
			yield return null;
		}
		if (request.Status != TaskStatus.RanToCompletion)
		{
			var socket = request.Exception.GetBaseException() as SocketException;
			lastParsedText = request.Exception.GetBaseException().Message;
			bool offline = socket != null && (socket.SocketErrorCode == SocketError.NetworkUnreachable || socket.SocketErrorCode == SocketError.NetworkDown);
			callback(offline ? ResponseCode.NO_NETWORK_CONNECTION : ResponseCode.UNABLE_TO_CONNECT_TO_SERVER, default(T));
			yield break;
		}
		int status = request.Result.Key;
		lastParsedText = request.Result.Value;
		var code = status < 300 ? ResponseCode.OK : status >= 500 ? ResponseCode.INTERNAL_ERROR : ResponseCode.REQUEST_ERROR;
		callback(code, code == ResponseCode.OK ? JSON.ToObject<T>(lastParsedText) : default(T));
	}
}
