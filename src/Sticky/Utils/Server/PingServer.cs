/*
 * Asks the backend for its clock ("ping"), which also tells whether it can be reached: every Ping
 * ends in PingCompletedEvent with the outcome and the server time in Unix seconds (0 when the ping
 * failed).
 */
using System;
using Sticky.Utils.PELSARA;
using Sticky.Utils.Services;

namespace Sticky.Utils.Server
{
	public class PingServer : IService
	{
		public event Action<PingServer, bool, double> PingCompletedEvent = (sender, success, serverTime) => { };

		public void Ping()
		{
			Web.Invoke<PELSARAApiResponse<double>>("ping", null, OnPingResponse);
		}

		private void OnPingResponse(Web.ResponseCode code, PELSARAApiResponse<double> response)
		{
			bool success = code == Web.ResponseCode.OK;
			PingCompletedEvent(this, success, success ? response.Data : 0);
		}
	}
}
