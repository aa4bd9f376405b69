using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Serilog;
using SelneVio.Platform.FaultCodes;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Diagnostics;
using SelneVio.Shared.Parameters;
using SelneVio.Shared.Settings;


namespace SelneVio.Shared.FaultCodes
{
    /// <summary>
    /// Keeps the active fault codes of one dongle in step with what it reports over BLE and copies
    /// changes into the shared gatherer list and history.
    /// </summary>
    public class FaultCodeHandler
    {
        public enum FaultCodeHandlerStateMachine
        {
            Disconnected,
            SubscribtionToFaultCodesNotRequested,
            CharacteristicNotFound,
            SubscribtionRequested,
            WaitingForNextNotification,
            GotNotification,
            SyncingFaultCodeList,
        }

        /// <summary>
        /// Only a twin non-EVC installation has separate port and starboard sources; every other
        /// installation reports as single.
        /// </summary>
        private FaultCodeBLEMessage.DrivelineSource FaultCodeDrivelineSource
        {
            get
            {
                if (UserSettings.ActiveBoat.Installation != Boat.InstallationType.TwinNonEVC)
                    return FaultCodeBLEMessage.DrivelineSource.UseSourceFromFrame;

                if (dongle.drivelineSide == Dongle.DrivelineSide.Port)
                    return FaultCodeBLEMessage.DrivelineSource.Port;
                if (dongle.drivelineSide == Dongle.DrivelineSide.Starboard)
                    return FaultCodeBLEMessage.DrivelineSource.Starboard;

                // Reached for a twin non-EVC boat whose dongle has neither side set.
                throw new NotImplementedException();
            }
        }

        FaultCodeBLEMessage firstFaultCodeBLEMessage;

        public ObservableCollection<FaultCode> FaultCodesList = new ObservableCollection<FaultCode>(new List<FaultCode>());
        List<FaultCode> faulCodesListInProgress = new List<FaultCode>();

        private ILogger log = DebugLogger.GetLogger(nameof(FaultCodeHandler));

        private bool initPhase;
        private bool _historicalFaultCodesClearing;

        private Dongle dongle;
        private FaultCodeHandlerStateMachine stateMachine;
        private Task stateMachineTask;
        private ICharacteristic characteristic;
        private bool notificationRunning;

        public FaultCodeHandler(Dongle dongle)
        {
            this.dongle = dongle;

            // The loop runs for the handler's lifetime; a fault in it is only logged and the loop
            // is not restarted.
            stateMachineTask = StateMachine();
            stateMachineTask.ContinueWith(t =>
            {
                log.Error(t.Exception.Message);
                foreach (Exception ex in t.Exception.InnerExceptions)
                    log.Debug(ex.Message);
            }, TaskContinuationOptions.OnlyOnFaulted);

            Singleton<ParameterHandlerGatherer>.Instance.OfflineFaultCodeReceived += OfflineFaultCodeReceived;

            Singleton<BLECommunication>.Instance.StateMachineChanged += (sender, e) =>
            {
                log.Debug("FaultCodeHandler::BLECommunicationStatusChanged");

                // Drops the characteristic when the link is lost so the loop looks it up again
                // after reconnecting.
                if (Singleton<BLECommunication>.Instance.StateMachine != BLECommunication.BLEHandlerStates.Connected && characteristic != null)
                {
                    try
                    {
                        characteristic.ValueUpdated -= Characteristic_ValueUpdated;
                    }
                    catch
                    {
                    }
                    finally
                    {
                        characteristic = null;
                    }
                }
            };
        }

        /// <summary>
        /// The flag lives in the shared gatherer, so one setting turns fault code updates on or off
        /// for every dongle.
        /// </summary>
        public bool SubscribeToFaultCodes => Singleton<FaultCodeHandlerGatherer>.Instance.SubscribeToFaultCodes;

        async Task StateMachine()
        {
            while (true)
            {
                if (dongle.stateMachine != BLECommunication.BLEHandlerStates.Connected)
                {
                    log.Debug("ble comm disconnected. impossible to listen for faultcodes.");
                    stateMachine = FaultCodeHandlerStateMachine.Disconnected;
                }
                else
                {
                    if (!SubscribeToFaultCodes && characteristic != null)
                    {
                        log.Debug("SubscribtionToFaultCodesNotRequested");
                        stateMachine = FaultCodeHandlerStateMachine.SubscribtionToFaultCodesNotRequested;
                        if (notificationRunning)
                        {
                            log.Debug("StopUpdatesAsync");
                            await Singleton<BluetoothExtensionMethods>.Instance.StopUpdates(characteristic);
                            notificationRunning = false;
                        }
                    }
                    else if (SubscribeToFaultCodes && characteristic == null)
                    {
                        log.Debug("SubscribeToFaultCodes && characteristic == null");
                        stateMachine = FaultCodeHandlerStateMachine.SubscribtionRequested;

                        try
                        {
                            characteristic = dongle.availableSignalCharacteristicsUuidMap["fb3d7000-605e-408c-95d9-3cfdad60d82f"];
                            characteristic.ValueUpdated += Characteristic_ValueUpdated;
                            log.Debug("Found characteristic for fault codes.");
                            // Continue skips the one-second delay so notifications are set up on
                            // the very next pass.
                            continue;
                        }
                        catch (Exception ex)
                        {
                            log.Debug("Could not subscribe to fault codes. missing characteristic: " + ex.ToString());
                            stateMachine = FaultCodeHandlerStateMachine.CharacteristicNotFound;
                        }
                    }
                    else if (SubscribeToFaultCodes && !notificationRunning && characteristic != null)
                    {
                        stateMachine = FaultCodeHandlerStateMachine.SubscribtionRequested;

                        notificationRunning = true;

                        stateMachine = FaultCodeHandlerStateMachine.SyncingFaultCodeList;
                    }
                }

                // Runs after every notification and also once every second, because the delay
                // below always sets GotNotification.
                if (characteristic != null && (stateMachine == FaultCodeHandlerStateMachine.GotNotification || stateMachine == FaultCodeHandlerStateMachine.SyncingFaultCodeList))
                {
                    stateMachine = FaultCodeHandlerStateMachine.SyncingFaultCodeList;

                    int i = 0;
                    if (firstFaultCodeBLEMessage == null)
                    {
                        // The first read gives the total fault count; on timeout a 12-byte zero
                        // message stands in and initPhase is set.
                        byte[] faultCodeByteArray = characteristic != null ? await Singleton<BluetoothExtensionMethods>.Instance.ReadCharacteristicWithTimeout(characteristic, 2_000) : null;

                        if (faultCodeByteArray == null)
                        {
                            faultCodeByteArray = new byte[12];
                            initPhase = true;
                        }

                        firstFaultCodeBLEMessage = new FaultCodeBLEMessage(faultCodeByteArray, FaultCodeDrivelineSource);
                    }

                    if (firstFaultCodeBLEMessage.FaultCodesCount > 0)
                    {
                        bool isNoneFaultcode = (firstFaultCodeBLEMessage.faultcode.DM1_FMI == 0 && firstFaultCodeBLEMessage.faultcode.DM1_SPN == 0);

                        // Outside the init phase, a first message with zero SPN and FMI is not
                        // kept as a fault and the list in progress is left as it was.
                        if (initPhase == false && isNoneFaultcode)
                        {
                            //
                            // Port dongle (or standalone dongle) gets faultcode without SPN after it starts up
                            //
                        }
                        else
                        {
                            initPhase = false;

                            faulCodesListInProgress = new List<FaultCode>();
                            faulCodesListInProgress.Add(firstFaultCodeBLEMessage.faultcode);
                            i = 1;
                        }
                    }
                    else
                    {
                        // A count of zero means no active faults, so every listed fault is removed
                        // further down.
                        faulCodesListInProgress.Clear();
                    }

                    while (i < firstFaultCodeBLEMessage.FaultCodesCount && stateMachine == FaultCodeHandlerStateMachine.SyncingFaultCodeList)
                    {
                        if (characteristic != null)
                        {
                            byte[] faultCodeByteArray = await Singleton<BluetoothExtensionMethods>.Instance.ReadCharacteristicWithTimeout(characteristic, 2_000);
                            // Bytes 6 and 8 both zero mean an empty record, which ends the read
                            // early, so the list is not published this pass.
                            if (faultCodeByteArray != null && (faultCodeByteArray[6] != 0 || faultCodeByteArray[8] != 0))
                            {
                                FaultCodeBLEMessage fc = new FaultCodeBLEMessage(faultCodeByteArray, FaultCodeDrivelineSource);

                                try
                                {
                                    // Each record goes to its reported index; an index past the
                                    // end is appended instead.
                                    faulCodesListInProgress.Insert(fc.FaultCodesIndex, fc.faultcode);
                                }
                                catch (ArgumentOutOfRangeException)
                                {
                                    faulCodesListInProgress.Add(fc.faultcode);
                                }
                                
                                i++;
                            }
                            else
                                break;
                        }
                        else
                            break;

                    }

                    //
                    // A dongle resets its static faultcode storage when it is reset, so we need to remove newly reporyted excess faultcodes from the list.
                    //
                    if (firstFaultCodeBLEMessage != null && firstFaultCodeBLEMessage.FaultCodesCount > 0)
                    {
                        // Trims the list to the reported count; for example 5 entries with a count
                        // of 3 removes entries 4 and 3.
                        for (int a = faulCodesListInProgress.Count - 1; a >= firstFaultCodeBLEMessage.FaultCodesCount; a--)
                        {
                            faulCodesListInProgress.RemoveAt(a);
                        }
                    }

                    //
                    // Notify about new/removed faults in the calulcated list
                    //
                    if (stateMachine == FaultCodeHandlerStateMachine.SyncingFaultCodeList && i == firstFaultCodeBLEMessage.FaultCodesCount)
                    {
                        stateMachine = FaultCodeHandlerStateMachine.WaitingForNextNotification;

                        // Add new faultcodes
                        foreach (var f in faulCodesListInProgress)
                        {
                            // Matches by hash code, so a fault already shown keeps its place
                            // instead of being added twice.
                            FaultCode f2 = FaultCodesList.FirstOrDefault(c => c.GetHashCode() == f.GetHashCode());

                            //
                            // If new fault code has no engine hours when active try to set engine hours
                            //

                            if (f2 == null || f2.EngineHoursWhenActivated == null)
                            {
                                switch (f.FaultCodeDrivelineInstance)
                                {
                                    case FaultCode.DrivelineInstance.Port:
                                        f.EngineHoursWhenActivated = Singleton<SignalDatabase>.Instance.EngineHoursPort.SignalValue;
                                        break;
                                    case FaultCode.DrivelineInstance.Starboard:
                                        f.EngineHoursWhenActivated = Singleton<SignalDatabase>.Instance.EngineHoursStarboard.SignalValue;
                                        break;
                                    default:
                                        f.EngineHoursWhenActivated = null;
                                        break;
                                }
                            }
                            else
                                continue;

                            if (f2 == null)
                            {
                                FaultCodesList.Add(f);
                                Singleton<FaultCodeHandlerGatherer>.Instance.FaultCodesList.Add(f);

                                HistoricalFaultCodes.Add(f);
                            }
                            else
                            {
                                FaultCodesList[FaultCodesList.IndexOf(f2)] = f;
                                // The shared list holds every dongle's codes, so the entry is
                                // found by its own index there (equal codes compare by hash).
                                Singleton<FaultCodeHandlerGatherer>.Instance.FaultCodesList[Singleton<FaultCodeHandlerGatherer>.Instance.FaultCodesList.IndexOf(f2)] = f;

                                HistoricalFaultCodes.Add(f);
                            }
                        }

                        // remove resolved faultcodes in list
                        for (int a = FaultCodesList.Count - 1; a >= 0; a--)
                        {
                            if (!faulCodesListInProgress.Contains(FaultCodesList[a]))
                            {
                                Singleton<FaultCodeHandlerGatherer>.Instance.FaultCodesList.Remove(FaultCodesList[a]);
                                FaultCodesList.RemoveAt(a);
                            }
                        }
                    }

                    // Cleared so the next pass reads a fresh first message unless a notification
                    // sets one first.
                    firstFaultCodeBLEMessage = null;
                }

                await Task.Delay(1_000);
                stateMachine = FaultCodeHandlerStateMachine.GotNotification;
            }
        }

        private void Characteristic_ValueUpdated(object sender, CharacteristicUpdatedEventArgs e)
        {
            stateMachine = FaultCodeHandlerStateMachine.GotNotification;

            try
            {
                // A notification decodes with the installation's driveline source, as a read does;
                // a message too short to decode leaves the previous one in place.
                firstFaultCodeBLEMessage = new FaultCodeBLEMessage(e.Characteristic.Value, FaultCodeDrivelineSource);
            }
            catch (ArgumentOutOfRangeException) { }

        }

        void OfflineFaultCodeReceived(object sender, OfflineFaultCodeReceivedEventArgs e)
        {
            FaultCodeParameterMessage faultCodePMessage = e.OfflineFaultCode;

            log.Debug("Current faultcodes amount: " + faultCodePMessage.FaultCodesCount);

            // At 100 or more stored faults, or while clearing, the entry is not recorded and a
            // clear of the dongle's fault memory is requested.
            const int faultcodeLimit = 100;
            if (faultCodePMessage.FaultCodesCount < faultcodeLimit && !_historicalFaultCodesClearing)
            {
                log.Debug("Adding faultcodes to offline faultcodes list");
                HistoricalFaultCodes.Add(faultCodePMessage.faultcode);
            }
            else
            {
                RemoveExcessFaultCodes();
            }
        }

        /// <summary>
        /// Async void: the caller does not wait, and any exception here is not observed by the
        /// handler.
        /// </summary>
        async void RemoveExcessFaultCodes()
        {
            const string removeFaultCodesUuid = "fb3d6500-605e-408c-95d9-3cfdad60d82f";
            // Does nothing if a clear is already running or the dongle does not offer the clear
            // characteristic.
            if (_historicalFaultCodesClearing || !dongle.availableSignalCharacteristicsUuidMap.ContainsKey(removeFaultCodesUuid))
                return;

            _historicalFaultCodesClearing = true;

            log.Debug("Removing all historical faultcodes from dongle..");

            var characteristicToWrite = dongle.availableSignalCharacteristicsUuidMap[removeFaultCodesUuid];
            // Fixed command bytes written to the clear characteristic.
            var data = Convert.FromHexString("0F00FFFF");

            var writeResult = await Singleton<BluetoothExtensionMethods>.Instance.WriteCharacteristicWithTimeout(characteristicToWrite, data, 2000);
            log.Debug("Attempt to remove all historical faultcodes successfully is: " + writeResult);

            //
            // Make sure we don't try to do this too often while data is still stored in dongles memory.
            //
            await Task.Delay(3_000);

            _historicalFaultCodesClearing = false;
        }
    }
}
