using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Plugin.BLE.Abstractions;
using SelneVio.Shared.Diagnostics;
using SelneVio.Shared.Settings;
using Serilog;
using SelneVio.Platform.Helpers;
using Plugin.BLE.Abstractions.Contracts;
using SelneVio.Platform.FaultCodes;
using System.Linq;

namespace SelneVio.Shared.Parameters
{
	public class ParameterHandler
	{
		private ILogger log;
		private readonly TimeSpan WaitingForDongleReadyThreshold = TimeSpan.FromSeconds(10);

		public enum ParameterHandlerStateMachine
		{
		    Disconnected,
		    GettingCharacteristics,
		    WaitingForDongleParametersToBeReadyAndThenGotoWaitingForSyncRequest,
		    WaitingForDongleParametersToBeReadyAndThenGotoSyncingParameters,
		    WaitingForSyncRequest,
		    SyncingParameters,
		    SyncingParametersAndWaitingForResponse,
		    Error
		}

		public ParameterHandlerStateMachine stateMachine;
		DateTime timeStartedWaitingForResponse;
		private bool shouldGetUpdatedEVCAbout = true;
		private bool shouldGetUpdatedOfflineFaultCodeList = true;
		private bool shouldWriteUpdatedGatewayPreferenceToDongle = true;

		private FaultCodeParameterMessage lastReceivedOfflineFaultCode;
		private int lastMultiframeIndex;
		private ParameterGroup lastRequestedParameterGroup;

		private int _retryCount;

		Task stateMachineTask;
		ICharacteristic characteristicRequest, characteristicResponse;

		Dongle dongle;

		/// <summary>
		/// Returns the index of the first group flagged for update on this dongle's side, or -1
		/// when none is flagged.
		/// </summary>
		private int NextParameterGroupListIndex
		{
			get
			{
				List<ParameterGroup> parameterGroupList = Singleton<ParametersDatabase>.Instance.ParameterGroups;
				for (var i = 0; i < parameterGroupList.Count; i++)
				{
					ParameterGroup parameterGroup = parameterGroupList[i];
					if (parameterGroup.GetUpdateRequested(dongle.drivelineSide))
					{
						return i;
					}
				}

				return -1;
			}
		}

		public ParameterHandler(Dongle dongle)
		{
			log = DebugLogger.GetLogger(nameof(ParameterHandler) + ":" + dongle.drivelineSide);
			this.dongle = dongle;

			ParametersDatabase parametersDatabase = Singleton<ParametersDatabase>.Instance;

			_retryCount = 0;
			// The loop runs for the lifetime of the handler. A fault ends it, and this
			// continuation only logs that fault.
			stateMachineTask = StateMachine();
			stateMachineTask.ContinueWith(t =>
			{
				log.Error(t.Exception.Message);
				foreach (Exception exception in t.Exception.InnerExceptions)
				{
					log.Error(exception.Message);
					log.Error(exception.StackTrace);
				}
			}, TaskContinuationOptions.OnlyOnFaulted);


			// When the BLE link leaves Connected, both characteristics are dropped so the loop
			// fetches them again. The handler is also unsubscribed so that reconnecting does not
			// attach it twice. The gateway settings are marked to be written again.
			Singleton<BLECommunication>.Instance.StateMachineChanged += async (sender, e) =>
			{
				log.Debug("BLECommunicationStatusChanged - " + dongle.stateMachine.ToString());

				if (Singleton<BLECommunication>.Instance.StateMachine != BLECommunication.BLEHandlerStates.Connected)
				{
					shouldWriteUpdatedGatewayPreferenceToDongle = true;

					_retryCount = 0;

					if (characteristicRequest != null)
					{
						characteristicRequest = null;
					}

					if (characteristicResponse != null)
					{
						try
						{
							await Singleton<BluetoothExtensionMethods>.Instance.StopUpdates(characteristicResponse);
						}
						catch
						{
							//ignored
						}

						try
						{
							characteristicResponse.ValueUpdated -= CharacteristicResponse_ValueUpdated;
						}
						catch
						{
							//ignored
						}
						finally
						{
							characteristicResponse = null;
						}
					}
				}
			};

			UserSettings.PreferenceActiveBoatChanged += Settings_PreferenceActiveBoatChanged;
			UserSettings.BoatPreferenceChanged += HandleBoatPreferenceChanged;
		}

		void Settings_PreferenceActiveBoatChanged(object sender, EventArgs e)
		{
			stateMachine = ParameterHandlerStateMachine.Disconnected;
			RequestRefreshEVCAbout();
		}

		/// <summary>
		/// Flags every group for this side and falls back to the values held in memory. A handler
		/// that is waiting is moved to the matching syncing state.
		/// </summary>
		public void RequestRefreshEVCAbout()
		{
			List<ParameterGroup> parameterGroupList = Singleton<ParametersDatabase>.Instance.ParameterGroups;
			foreach (ParameterGroup parameterGroup in parameterGroupList)
			{
				parameterGroup.SetUpdateRequested(dongle.drivelineSide, true);
				parameterGroup.UseParameterDataFromMemory();
			}

			if (stateMachine == ParameterHandlerStateMachine.WaitingForSyncRequest)
			{
				stateMachine = ParameterHandlerStateMachine.SyncingParameters;
			}
			else if (stateMachine == ParameterHandlerStateMachine.WaitingForDongleParametersToBeReadyAndThenGotoWaitingForSyncRequest)
			{
				stateMachine = ParameterHandlerStateMachine.WaitingForDongleParametersToBeReadyAndThenGotoSyncingParameters;
			}

			shouldGetUpdatedEVCAbout = true;
		}

		/// <summary>
		/// A null last message makes the next fault code request start again at index 0.
		/// </summary>
		public void RefreshOfflineFaultCodeBuffer()
		{
			if (stateMachine == ParameterHandlerStateMachine.WaitingForSyncRequest)
			{
				stateMachine = ParameterHandlerStateMachine.SyncingParameters;
			}
			else if (stateMachine == ParameterHandlerStateMachine.WaitingForDongleParametersToBeReadyAndThenGotoWaitingForSyncRequest)
			{
				stateMachine = ParameterHandlerStateMachine.WaitingForDongleParametersToBeReadyAndThenGotoSyncingParameters;
			}

			lastReceivedOfflineFaultCode = null;
			shouldGetUpdatedOfflineFaultCodeList = true;
		}

		private async Task StateMachine()
		{
		    while (true)
		    {
                log.Debug("StateMachine. " + this.stateMachine);
                TimeSpan? timeSpanSinceConnection = null;
				if (Singleton<BLECommunication>.Instance.TimeOfConnection != null)
				{
					DateTime now = DateTime.Now;
					DateTime? timeOfConnection = Singleton<BLECommunication>.Instance.TimeOfConnection;
					timeSpanSinceConnection = now - timeOfConnection;
				}

				if (dongle.stateMachine != BLECommunication.BLEHandlerStates.Connected)
				{
					log.Debug("ble comm disconnected. impossible to get parameters from dongle.");
					stateMachine = ParameterHandlerStateMachine.Disconnected;
				}
				else if (characteristicRequest == null || characteristicResponse == null)
				{
					log.Debug("characteristic == null");
					stateMachine = ParameterHandlerStateMachine.GettingCharacteristics;
					try
					{
						// The request and response characteristics are looked up by UUID. The
						// response is subscribed to and then read with a 2 second timeout to
						// confirm that the dongle answers; a failed subscription, a null read or a
						// missing UUID puts the handler in Error.
						characteristicRequest = dongle.availableSignalCharacteristicsUuidMap["fb3d6500-605e-408c-95d9-3cfdad60d82f"];
						characteristicResponse = dongle.availableSignalCharacteristicsUuidMap["fb3d6000-605e-408c-95d9-3cfdad60d82f"];
						characteristicResponse.ValueUpdated += CharacteristicResponse_ValueUpdated;
						var started = await Singleton<BluetoothExtensionMethods>.Instance.StartUpdates(characteristicResponse);
                        var data = await Singleton<BluetoothExtensionMethods>.Instance.ReadCharacteristicWithTimeout(characteristicResponse, 2000);
						if (!started || data == null) { throw new Exception(); }
						log.Debug("Found characteristics");
					}
					catch (KeyNotFoundException ex)
					{
						log.Error(ex.ToString());
						stateMachine = ParameterHandlerStateMachine.Error;
					}
					catch (Exception ex)
					{
						log.Error(ex.ToString());
						stateMachine = ParameterHandlerStateMachine.Error;
					}
				}
				else if (timeSpanSinceConnection == null || timeSpanSinceConnection < WaitingForDongleReadyThreshold)
				{
					if (stateMachine != ParameterHandlerStateMachine.WaitingForDongleParametersToBeReadyAndThenGotoSyncingParameters)
					{
						this.stateMachine = ParameterHandlerStateMachine.WaitingForDongleParametersToBeReadyAndThenGotoWaitingForSyncRequest;
					}

					log.Debug(string.Format("WaitingForDongleParametersToBeReady since timeconnected: {0} < {1}", timeSpanSinceConnection.ToString(), WaitingForDongleReadyThreshold.ToString()));
				}
				else
				{
					// The starboard handler holds back while the handler of dongles[0] is still
					// syncing or in Error, so the two dongles do not sync at the same time.
					if (dongle.drivelineSide == Dongle.DrivelineSide.Starboard &&
						(Singleton<BLECommunication>.Instance.dongles[0].parameterHandler.stateMachine == ParameterHandlerStateMachine.SyncingParameters ||
						Singleton<BLECommunication>.Instance.dongles[0].parameterHandler.stateMachine == ParameterHandlerStateMachine.SyncingParametersAndWaitingForResponse ||
						Singleton<BLECommunication>.Instance.dongles[0].parameterHandler.stateMachine == ParameterHandlerStateMachine.Error))
					{
						log.Debug(string.Format("WaitingForDongleParametersToBeReady since port dongle is not done yet.: {0} < {1}", timeSpanSinceConnection.ToString(), WaitingForDongleReadyThreshold.ToString()));
						stateMachine = ParameterHandlerStateMachine.WaitingForDongleParametersToBeReadyAndThenGotoWaitingForSyncRequest;
					}
					else if (this.stateMachine == ParameterHandlerStateMachine.SyncingParameters)
					{
						// Preparing the request can take time, so the state is checked again
						// before a request is built.
						if (this.stateMachine == ParameterHandlerStateMachine.SyncingParameters)
						{
							//can take some time preparing request so check again
							//This is a request. It will start the state-machine

							byte[] dataBytes = GetParameterRequestInLine();

							// A null request means nothing is left to fetch, so the handler goes
							// back to waiting.
							if (dataBytes == null)
							{
								log.Debug("Done syncing evc about and offline fault code list");
								stateMachine = ParameterHandlerStateMachine.WaitingForSyncRequest;
								continue;
							}
							else
							{
								this.stateMachine = ParameterHandlerStateMachine.SyncingParametersAndWaitingForResponse;
								bool result = await Singleton<BluetoothExtensionMethods>.Instance.WriteCharacteristicWithTimeout(characteristicRequest, dataBytes, 2000);
								if (!result)
								{
									stateMachine = ParameterHandlerStateMachine.Error;
								}
								timeStartedWaitingForResponse = DateTime.Now;
							}
						}
						else
						{
							continue;
						}
					}
					else if (stateMachine == ParameterHandlerStateMachine.SyncingParametersAndWaitingForResponse)
					{
						// When no response arrives within 5 seconds, the request is rebuilt and
						// sent again. More than ten consecutive timeouts disconnect the dongle.
						if (DateTime.Now - timeStartedWaitingForResponse >= new TimeSpan(0, 0, 5))
						{
							log.Debug("timeStartedWaitingForResponse timeout. will try to sync parameter again..");
							if (_retryCount > 10)
							{
								//ok the dongle fucked uppp.. reconnect. 
								log.Error("Failed to get parameter for the 10th time. Reconnect");
								await dongle.Disconnect();
								stateMachine = ParameterHandlerStateMachine.Disconnected;
							}
							_retryCount++;

							if (lastRequestedParameterGroup != null)
							{
								lastRequestedParameterGroup.SetUpdateRequested(dongle.drivelineSide, true);
								shouldGetUpdatedEVCAbout = true;
							}

							stateMachine = ParameterHandlerStateMachine.SyncingParameters;
						}
					}
					else if (characteristicRequest != null && characteristicResponse != null)
					{
                        // Leaving either ready wait starts a sync of what is flagged; any other
                        // state settles into waiting for a request.
                        if (stateMachine == ParameterHandlerStateMachine.WaitingForDongleParametersToBeReadyAndThenGotoWaitingForSyncRequest ||
                            stateMachine == ParameterHandlerStateMachine.WaitingForDongleParametersToBeReadyAndThenGotoSyncingParameters)
                        {
                            stateMachine = ParameterHandlerStateMachine.SyncingParameters;
                        }
                        else
                        {
                            stateMachine = ParameterHandlerStateMachine.WaitingForSyncRequest;
                        }
					}
				}

				// During a sync the loop polls every 10 ms so that responses are followed quickly;
				// in every other state it waits 1 second.
				if (stateMachine == ParameterHandlerStateMachine.SyncingParametersAndWaitingForResponse || stateMachine == ParameterHandlerStateMachine.SyncingParameters)
				{
					await Task.Delay(10);
					//The faster the more responsive it is. Sometimes the dongle does not like the parameter requests comming too quickly.
					continue;
				}

                await Task.Delay(1000);
            }
			// ReSharper disable once FunctionNeverReturns
		}

		void CharacteristicResponse_ValueUpdated(object sender, Plugin.BLE.Abstractions.EventArgs.CharacteristicUpdatedEventArgs e)
		{
			// Notifications that arrive outside a sync are logged and dropped, so they never
			// advance the request sequence.
			if (stateMachine != ParameterHandlerStateMachine.SyncingParameters && stateMachine != ParameterHandlerStateMachine.SyncingParametersAndWaitingForResponse)
			{
				log.Debug(string.Format("Characteristic_ValueUpdated: {0} so return..", stateMachine));
				return;
			}

			// Any response counts as progress. It clears the retry count and returns to
			// SyncingParameters so the loop sends the next request on its next pass.
			stateMachine = ParameterHandlerStateMachine.SyncingParameters;
			_retryCount = 0;
			lastRequestedParameterGroup = null;

			byte[] data = e.Characteristic.Value;
			log.Debug("Characteristic_ValueUpdated: " + BitConverter.ToString(data));
			if (IsFaultCodeParameterData(data))
			{
				HandleReceivedOfflineFaultCodeData(data);
			}
			else
			{
				HandleReceivedParameterData(data);
			}
		}

		static bool IsFaultCodeParameterData(byte[] bytes)
		{
			// The first byte is the parameter family; only OfflineFaultCodes goes to the fault
			// code path.
			ParameterFamily parameterFamily = (ParameterFamily)bytes[0];
			if (parameterFamily == ParameterFamily.OfflineFaultCodes)
			{
				return true;
			}

			return false;
		}

		void HandleReceivedParameterData(byte[] b)
		{
			try
			{
				Singleton<ParametersDatabase>.Instance.Update(b, dongle.drivelineSide);
			}
			catch (ArgumentOutOfRangeException)
			{
				log.Error("ArgumentOutOfRangeException");
			}
			catch (Exception)
			{
				log.Error("Exception");
			}
		}

		void HandleReceivedOfflineFaultCodeData(byte[] b)
		{
			// The frame index is stored before the branch so the next request can be chosen from
			// it, even when the frame is neither 0 nor 1.
			lastMultiframeIndex = b[1];
			if (b[1] == 0)
			{
				// Twin non-EVC installations tag the code with this dongle's side; every other
				// case uses the single-side source.
				FaultCodeBLEMessage.DrivelineSource drivelineSource = FaultCodeBLEMessage.DrivelineSource.UseSourceFromFrame;
				if (UserSettings.ActiveBoat != null && UserSettings.ActiveBoat.Installation == Boat.InstallationType.TwinNonEVC)
				{
					if (dongle.drivelineSide == Dongle.DrivelineSide.Port)
					{
						drivelineSource = FaultCodeBLEMessage.DrivelineSource.Port;
					}
					else
					{
						drivelineSource = FaultCodeBLEMessage.DrivelineSource.Starboard;
					}
				}
				lastReceivedOfflineFaultCode = new FaultCodeParameterMessage(b, drivelineSource);
			}
			else if (b[1] == 1 && lastReceivedOfflineFaultCode != null)
			{
				// Frame 1 completes the message built from frame 0. The event is raised only if
				// the joined message reports itself valid.
				lastReceivedOfflineFaultCode.AppendMultiFrame1(b);
				if (lastReceivedOfflineFaultCode.Valid)
				{
					Singleton<ParameterHandlerGatherer>.Instance.RaiseOfflineFaultCodeReceived(
						this,
						new OfflineFaultCodeReceivedEventArgs(lastReceivedOfflineFaultCode));
				}
			}
		}

		byte[] GetParameterRequestInLine()
		{
			ParameterGroup paramGroup;
			if (shouldGetUpdatedEVCAbout)
			{
				int nextParameterGroupListIndex = NextParameterGroupListIndex;
				if (nextParameterGroupListIndex == -1)
				{
					shouldGetUpdatedEVCAbout = false;
					paramGroup = null;
				}
				else
				{
					paramGroup = Singleton<ParametersDatabase>.Instance.ParameterGroups[nextParameterGroupListIndex];
					paramGroup.SetUpdateRequested(dongle.drivelineSide, false);
					lastRequestedParameterGroup = paramGroup;
					// Group request layout: family, then group index. The group's flag is cleared
					// as soon as the request is built, not when its response arrives.
					byte[] paramRequest = new byte[2] { (byte)paramGroup.Family, (byte)paramGroup.GroupIndex };

					return paramRequest;
				}
			}

            // Fault codes are fetched only after every parameter group has been requested.
            if (!shouldGetUpdatedEVCAbout && shouldGetUpdatedOfflineFaultCodeList)
			{
				int? faultCodeIndex = null;
				int frameIndex = 0;

				// With no message yet, or a count of -1, the list is requested again from index 0,
				// frame 0.
				if (lastReceivedOfflineFaultCode == null || lastReceivedOfflineFaultCode.FaultCodesCount == -1)
				{
					faultCodeIndex = 0;
				}
				else
				{
					// Each fault code comes in two frames, 0 and 1. After frame 1 of code N the
					// next request is code N+1 frame 0; after frame 0 it is code N frame 1. For
					// example, frame 0 of index 2 leads to (2,1), and frame 1 of index 2 leads to
					// (3,0).
					if (lastMultiframeIndex == 1)
					{
						faultCodeIndex = lastReceivedOfflineFaultCode.FaultCodesIndex + 1;
						frameIndex = 0;
					}
					else
					{
						faultCodeIndex = lastReceivedOfflineFaultCode.FaultCodesIndex;
						frameIndex = 1;
					}

					// A count of 0 stops the sync without sending a clear command. faultCodeIndex is
					// still set, so one more request for the current code goes out.
					if (lastReceivedOfflineFaultCode.FaultCodesCount == 0)
					{
						//No faultcodes. Nothing to update.
						log.Debug("GetParameterRequestInLine. FaultCodesCount. Stop sync");
						shouldGetUpdatedOfflineFaultCodeList = false;
					}
					else if (lastReceivedOfflineFaultCode.FaultCodesIndex >= lastReceivedOfflineFaultCode.FaultCodesCount - 1
						&& lastMultiframeIndex == 1)
					{
						//We are done syncing faultCode. Send command to clear the dongles buffer.
						log.Debug("GetParameterRequestInLine. FaultCodesCount. Send clear command");
						// 0xFFFF is the index that asks the dongle to clear its offline fault code
						// buffer. It is sent once, after the last frame of the last code has
						// arrived, and this request also ends the fault code sync.
						faultCodeIndex = 0xFFFF;

						shouldGetUpdatedOfflineFaultCodeList = false;
					}
				}

				if (faultCodeIndex != null)
				{
					// BitConverter gives the int little-endian here, so Take(2) keeps the low 16
					// bits with the low byte first. For example, 3 becomes 03 00 and 0xFFFF
					// becomes FF FF; anything above 65535 loses its upper bytes.
					byte[] index = (BitConverter.GetBytes((int)faultCodeIndex)).Take(2).ToArray();
					paramGroup = Singleton<ParametersDatabase>.Instance.Param_FaultcodeBuffer;
					// Fault code request layout: family, frame index, then the code index as two
					// bytes, low byte first.
					byte[] paramRequest = new byte[4] { (byte)paramGroup.Family, (byte)frameIndex, index[0], index[1] };

					return paramRequest;
				}

				return null;
			}
            else if (shouldGetUpdatedEVCAbout == false && shouldGetUpdatedOfflineFaultCodeList == false 
				&& shouldWriteUpdatedGatewayPreferenceToDongle == true)
			{
				shouldWriteUpdatedGatewayPreferenceToDongle = false;
			}
			return null;
		}

		public async Task ManualWriteParameter(ParameterFamily parameterFamily, ParameterGroup parameterGroup, byte[] parameterValue)
		{
			byte[] parametersReques;

			if (characteristicRequest == null)
			{
				log.Debug("ManualWriteParameter. characteristicRequest == null. returning..");
				return;
			}

			// Write layout: family, group index, then the value bytes. Nothing is written until
			// the request characteristic exists.
			List<byte> param = new List<byte>() { (byte)parameterFamily, (byte)parameterGroup.GroupIndex };
			foreach (byte b in parameterValue)
			{
				param.Add(b);
			}

			parametersReques = param.ToArray();
			await Singleton<BluetoothExtensionMethods>.Instance.WriteCharacteristicWithTimeout(characteristicRequest, parametersReques, 2000);

			dongle.DEBUG_NumberOfWrites += 1;
		}

		/// <summary>
		/// The EVC gateway flag is written before the NMEA 2000 flag. Each is written as 1 when
		/// enabled on the active boat, otherwise as 0.
		/// </summary>
		private async void HandleBoatPreferenceChanged(object sender, EventArgs e)
		{
			await WriteEVCGatewayEnabledPreferenceToDongle();
			await WriteNMEA2000GatewayEnabledPreferenceToDongle();
		}

		private async Task WriteEVCGatewayEnabledPreferenceToDongle()
		{
			byte val;
			if (UserSettings.ActiveBoat != null && UserSettings.ActiveBoat.EVCGatewayEnabled)
			{
				val = (byte)1;
			}
			else
			{
				val = (byte)0;
			}

			byte[] value = { val };

			await ManualWriteParameter(ParameterFamily.Internal, Singleton<ParametersDatabase>.Instance.Param_SetMLTx, value);
		}

		private async Task WriteNMEA2000GatewayEnabledPreferenceToDongle()
		{
			byte val;
			if (UserSettings.ActiveBoat != null && UserSettings.ActiveBoat.NMEA2000GatewayEnabled)
			{
				val = (byte)1;
			}
			else
			{
				val = (byte)0;
			}

			byte[] value = { val };

			await ManualWriteParameter(ParameterFamily.Internal, Singleton<ParametersDatabase>.Instance.Param_SetNMEATx, value);
		}
	}
}
