/*
 * The supply crate's keypad: the number the player types, and what became of the last code. The
 * codes are data (Config/SupplyCrate.json): the secret key of the crate, redeemed once for its
 * award as soon as it is typed, and the lost keys, which the player sends to the backend to be
 * checked (the backend's copy of that file is the list in force) and which each give the same
 * amount of hard currency, once. What was redeemed is kept in the "supplycrate" save packet.
 */
using System;
using System.Collections;
using Sticky.Utils;
using Sticky.Utils.Config;
using Sticky.Utils.Data;
using Sticky.Utils.Services;

namespace MazeRunner
{
	public class SupplyCrateService : IService
	{
		public enum State
		{
			NONE,
			UNKNOWN,
			ENTERED_KEY,
			SECRET_KEY_FINE,
			LOST_KEY_FINE,
			INCORRECT_KEY,
			NOT_AVAILABLE,
			FAILURE
		}

		private const string SETTINGS = "SupplyCrate.json";
		private const string AWARDED = "secretKeyAwarded";
		private const string REDEEMED = "lostKey.";

		private readonly string secretKey;
		private readonly DataPacket data;
		private readonly LocalDataManager localDataManager;
		private bool awaitingLostKeyResponse;

		public SupplyCrateService(ConfigDataManager configDataManager, LocalDataManager localDataManager)
		{
			secretKey = (string)configDataManager.GetHashtableForFileName(SETTINGS)["secretKey"];
			this.localDataManager = localDataManager;
			data = localDataManager.GetDataPacket("supplycrate", true);
			CurrentNumber = string.Empty;
		}

		public string CurrentNumber { get; private set; }

		public State LastKeyState { get; private set; }

		public int LostKeyRedeemQuantity { get; private set; }

		public void AddDigit(int digit)
		{
			CurrentNumber += digit;
		}

		public void RemoveDigit()
		{
			if (CurrentNumber.Length > 0)
			{
				CurrentNumber = CurrentNumber.Substring(0, CurrentNumber.Length - 1);
			}
		}

		public bool IsAwaitingLostKeyResponse()
		{
			return awaitingLostKeyResponse;
		}

		public bool IsEnteredKeyValid()
		{
			return LastKeyState == State.SECRET_KEY_FINE || LastKeyState == State.LOST_KEY_FINE;
		}

		public void UpdateSecretKeyState()
		{
			if (CurrentNumber != secretKey)
			{
				LastKeyState = State.NONE;
			}
			else
			{
				LastKeyState = data.GetInt(AWARDED, 0) == 0 ? State.SECRET_KEY_FINE : State.NOT_AVAILABLE;
			}
		}

		public void SaveAward()
		{
			data.Set(AWARDED, 1);
			localDataManager.Save(data);
		}

		public void UpdateLostKeyState(Action<int> redeem)
		{
			string code = CurrentNumber;
			awaitingLostKeyResponse = true;
			LastKeyState = State.ENTERED_KEY;
			Web.Invoke("config/" + SETTINGS, null, response =>
			{
				awaitingLostKeyResponse = false;
				Hashtable settings = response == Web.ResponseCode.OK ? JSON.JsonDecode(Web.lastParsedText) as Hashtable : null;
				ArrayList lostKeys = settings == null ? null : settings["lostKeys"] as ArrayList;
				if (response != Web.ResponseCode.OK)
				{
					LastKeyState = State.FAILURE;
				}
				else if (lostKeys == null)
				{
					LastKeyState = State.UNKNOWN;
				}
				else if (!lostKeys.Contains(code))
				{
					LastKeyState = State.INCORRECT_KEY;
				}
				else if (data.GetInt(REDEEMED + code, 0) != 0)
				{
					LastKeyState = State.NOT_AVAILABLE;
				}
				else
				{
					LastKeyState = State.LOST_KEY_FINE;
					LostKeyRedeemQuantity = settings.GetInt("lostKeyRedeemQuantity", 0);
					data.Set(REDEEMED + code, 1);
					localDataManager.Save(data);
				}
				redeem(LostKeyRedeemQuantity);
			});
		}
	}

	public class SupplyCrateServiceFactory : IServiceFactory<SupplyCrateService>
	{
		public SupplyCrateService Construct(IServiceLocator serviceLocator)
		{
			return new SupplyCrateService(serviceLocator.Get<ConfigDataManager>(), serviceLocator.Get<LocalDataManager>());
		}
	}
}
