/*
 * Simulates a BLE characteristic that serves 12-byte fault code messages one at a time from
 * whichever list is currently active. Each read returns the message at faultCodeIndex and then
 * advances the index, wrapping back to the first message. A background simulation loop swaps the
 * active list on a timer. Every swap resets the index and, when notifications are on and the
 * device is connected, raises a value-updated event. The Value getter, ReadAsync and the list swap
 * all share activeFaultCodeList and faultCodeIndex.
 */
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SelneVio.Platform.FaultCodes;
using SelneVio.Shared.Parameters;
using static SelneVio.Platform.FaultCodes.FaultCodeBLEMessage;

namespace SelneVio.Shared.MockupDevices
{
    public class FaultCodesCharacteristic : MockupBLECharacteristic
    {
        /// <summary>
        /// The list that Value and ReadAsync read from. The constructor sets it, and
        /// SimulateFaultCodeListChange replaces it.
        /// </summary>
        private List<FaultCodeBLEMessage> activeFaultCodeList;
        /// <summary>
        /// Position of the next message to serve. It must stay below the active list's count, so it
        /// is wrapped in ReadAsync and reset on every list swap.
        /// </summary>
        private int faultCodeIndex;
        public override byte[] Value
        {
            get
            {
                // An empty active list yields 12 zero bytes rather than indexing into the list.
                // Otherwise a clone is returned, so a caller writing into the array cannot alter
                // the stored message.
                if(activeFaultCodeList.Count > 0)
                    return (byte[]) activeFaultCodeList[faultCodeIndex].data.Clone();
                else
                    return new byte[12];
            }
        }

        private List<FaultCodeBLEMessage> faultCodeList1 = new List<FaultCodeBLEMessage>();

        private List<FaultCodeBLEMessage> faultCodeList2 = new List<FaultCodeBLEMessage>();

        private List<FaultCodeBLEMessage> faultCodeList3 = new List<FaultCodeBLEMessage>();

        private List<FaultCodeBLEMessage> faultCodeListEmpty = new List<FaultCodeBLEMessage>();

        private List<FaultCodeBLEMessage> faultCodeList1_Realistic = new List<FaultCodeBLEMessage>();

        public FaultCodesCharacteristic() : base()
        {
            Uuid = "fb3d7000-605e-408c-95d9-3cfdad60d82f";

            // Packs spn, fmi, count and source into four bytes. With spn 102, fmi 3, source 4 and
            // count 0 this gives fault0 = 0x66, fault1 = 0x00, fault2 = 0 + (3 << 3) = 0x18 and
            // fault3 = (4 << 1) + 0 = 0x08.
            int spn = 102;
            byte fmi = 3;
            byte count = 0;
            byte source = 4;
            byte fault0 = (byte)(spn & 0xFF);
            byte fault1 = (byte)((spn >> 8) & 0xFF);
            // The low three bits take bits 11–13 of spn, and the upper five bits take the low five
            // bits of fmi.
            byte fault2 = (byte)((((spn >> 11) & 0x7) + ((fmi & 0x1F) << 3)) & 0xFF);
            byte fault3 = (byte)((((source << 1) & 0xFE) + (count & 0x1)) & 0xFF);
            FaultCodeBLEMessage fault1_1 = new FaultCodeBLEMessage(new byte[] { 0x03, 0x00, 0x01, 0x00, fault0, fault1, fault2, fault3, 0x80, 0x00, 0x00, 0x02 });
            faultCodeList1.Add(fault1_1); //102 3
            FaultCodeBLEMessage fault1_2 = new FaultCodeBLEMessage(new byte[] { 0x03, 0x01, 0x00, 0x00, 11, 43, 0x00, 0x80, 0x8a, 0x00, 0x00, 0x02 });
            faultCodeList1.Add(fault1_2);
            // The same message object is shared by faultCodeList1 and the single-entry realistic
            // list.
            faultCodeList1_Realistic.Add(fault1_2);
            FaultCodeBLEMessage fault1_3 = new FaultCodeBLEMessage(new byte[] { 0x03, 0x02, 0x00, 0x00, 0x57, 0x00, 0xF0, 0x02, 0x09, 0x00, 0x02, 0x03 });
            faultCodeList1.Add(fault1_3);

            FaultCodeBLEMessage fault2_1 = new FaultCodeBLEMessage(new byte[] { 0x05, 0x00, 0x00, 0x00, 87, 0x00, 0xF0, 0x02, 0x09, 0x00, 0x02, 0x04 });
            faultCodeList2.Add(fault2_1);
            FaultCodeBLEMessage fault2_2 = new FaultCodeBLEMessage(new byte[] { 0x05, 0x01, 0x00, 0x00, 86, 0x00, 0xF0, 0x02, 0x09, 0x00, 0x02, 0x05 });
            faultCodeList2.Add(fault2_2);
            FaultCodeBLEMessage fault2_3 = new FaultCodeBLEMessage(new byte[] { 0x05, 0x03, 0x00, 0x00, 84, 0x00, 0xF0, 0x02, 0x09, 0x00, 0x02, 0x07 });
            faultCodeList2.Add(fault2_3);

            FaultCodeBLEMessage fault3_1 = new FaultCodeBLEMessage(new byte[] { 0x03, 0x00, 0x00, 0x00, 86, 0x00, 0xF0, 0x02, 0x09, 0x00, 0x02, 0x08 });
            faultCodeList3.Add(fault3_1);
            FaultCodeBLEMessage fault3_2 = new FaultCodeBLEMessage(new byte[] { 0x03, 0x01, 0x00, 0x00, 85, 0x00, 0xF0, 0x02, 0x09, 0x00, 0x02, 0x09 });
            faultCodeList3.Add(fault3_2);
            FaultCodeBLEMessage fault3_3 = new FaultCodeBLEMessage(new byte[] { 0x03, 0x02, 0x00, 0x00, 84, 0x00, 0xF0, 0x02, 0x09, 0x00, 0x02, 0x0A });
            faultCodeList3.Add(fault3_3);


            // The starting list depends on the simulation type read at construction. Pinball mode
            // starts with three messages, and any other mode starts with none.
            if (MockupBLEDevice.Simulation == MockupBLEDevice.SimulationType.PinballMachine)
            {
                activeFaultCodeList = faultCodeList2;
            }
            else
            {
                activeFaultCodeList = faultCodeListEmpty;
            }

        }

        public override async Task<byte[]> ReadAsync(CancellationToken cancellationToken = default)
        {
            // The short delay stands in for a radio round trip before the value is produced.
            await Task.Delay(20);
            byte[] data = new byte[12];
            // Copies into a fresh 12-byte buffer. Value returns a clone or a new array, so the
            // stored message is not shared.
            Value.CopyTo(data, 0);
            faultCodeIndex++;
            // Wraps after the last message. With three messages, reads return items 0, 1, 2, 0 and
            // so on. With an empty list, the index goes to 1 and then back to 0.
            if (faultCodeIndex >= activeFaultCodeList.Count)
                faultCodeIndex = 0;
            return data;
        }

        protected override async Task SimulationLoop()
        {
            while (true)
            {
                // The simulation type is re-checked on every pass. In pinball mode, list2 is held
                // for 10 s and the empty list for 20 s, because the trailing delay and the next
                // pass's first delay add up.
                if (MockupBLEDevice.Simulation == MockupBLEDevice.SimulationType.PinballMachine)
                {
                    await Task.Delay(10000);

                    SimulateFaultCodeListChange(faultCodeList2);

                    await Task.Delay(10000);

                    SimulateFaultCodeListChange(faultCodeListEmpty);

                    await Task.Delay(10000);
                } else
                {
                    // In any other mode, the realistic list and the empty list each hold for 60 s
                    // in turn.
                    await Task.Delay(60000);

                    SimulateFaultCodeListChange(faultCodeList1_Realistic);

                    await Task.Delay(60000);

                    SimulateFaultCodeListChange(faultCodeListEmpty);
                }
            }
        }

        private void SimulateFaultCodeListChange(List<FaultCodeBLEMessage> newFaultCodeList)
        {
            this.activeFaultCodeList = newFaultCodeList;
            // Resetting the index keeps it within the new list, which may be shorter than the old
            // one.
            faultCodeIndex = 0;
            // Notifies only when the base class records that notifications were started and a
            // connection exists. Otherwise subscribers learn of the change only on their next
            // read.
            if (updateNotificationStarted && connected)
            {
                var updatedEventArgs = new CharacteristicUpdatedEventArgs(this);
                RaiseValueUpdated(updatedEventArgs);
            }
        }
    }
}
