/*
 * Keeps one group of parameters, with a separate raw byte buffer for each driveline side, port and
 * starboard. Each buffer starts as fifteen bytes of 255, which Unavailable reads as "no data". The
 * constructor then swaps in any bytes that ParametersMemory has stored for the active boat's
 * dongle GUIDs. Update replaces a side's bytes with received values, stamps the time and marks the
 * source as Dongle. When the active boat has a GUID for that side, Update also writes the bytes
 * back through ParametersMemory. Each per-side method throws NotImplementedException for a side
 * other than Port or Starboard.
 */
namespace SelneVio.Shared.Parameters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SelneVio.Shared.Settings;

    public class ParameterGroup
    {
        public ParameterFamily Family;
        public List<Parameter> Parameters = new List<Parameter>();
        public int GroupIndex;
        /// <summary>
        /// The all-255 fill marks a side with no data yet, so Unavailable returns true for it until
        /// stored or received bytes replace the array.
        /// </summary>
        public byte[] bytesPort = new byte[] { 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255 };
        public byte[] bytesStarboard = new byte[] { 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255 };
        public DateTime LastUpdatedPort = DateTime.MinValue;
        public DateTime LastUpdatedStarboard = DateTime.MinValue;
        /// <summary>
        /// Both sides start true, so each side is flagged for an update until SetUpdateRequested
        /// changes it.
        /// </summary>
        public bool UpdateRequestedPort = true;
        public bool UpdateRequestedStarboard = true;
        /// <summary>
        /// These stay at the enum default Init until stored or dongle data replaces that side's
        /// buffer.
        /// </summary>
        public ParameterDataSource SourceOfParameterDataPort;
        public ParameterDataSource SourceOfParameterDataStarboard;

        public enum ParameterDataSource
        {
            Init,
            AppMemory,
            Dongle
        }
        public ParameterGroup(ParameterFamily family, int groupIndex)
        {
            this.Family = family;
            this.GroupIndex = groupIndex;
            // Loading at construction lets the group show the last stored values before any dongle
            // data arrives. A side without stored data keeps its 255 fill and the Init source.
            this.UseParameterDataFromMemory();
        }

        public bool GetUpdateRequested(Dongle.DrivelineSide drivelineSide)
        {
            if (drivelineSide == Dongle.DrivelineSide.Port)
            {
                return this.UpdateRequestedPort;
            }
            else if (drivelineSide == Dongle.DrivelineSide.Starboard)
            {
                return this.UpdateRequestedStarboard;
            }
            else
            {
                throw new NotImplementedException();
            }
        }
        public void SetUpdateRequested(Dongle.DrivelineSide drivelineSide, bool value)
        {
            if (drivelineSide == Dongle.DrivelineSide.Port)
            {
                this.UpdateRequestedPort = value;
            }
            else if (drivelineSide == Dongle.DrivelineSide.Starboard)
            {
                this.UpdateRequestedStarboard = value;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public void UseParameterDataFromMemory()
        {
            // Guid.Parse throws FormatException if the saved GUID string is malformed. Each side
            // loads on its own, so one side may come from memory while the other keeps its fill. A
            // null result leaves the side unchanged.
            if (UserSettings.ActiveBoat != null && UserSettings.ActiveBoat.DongleGUIDPort != null)
            {
                byte[] storedParameterData = ParametersMemory.GetStoredParameterData(Guid.Parse(UserSettings.ActiveBoat.DongleGUIDPort), this);
                if (storedParameterData != null)
                {
                    this.bytesPort = storedParameterData;
                    this.SourceOfParameterDataPort = ParameterDataSource.AppMemory;
                }
            }
            if (UserSettings.ActiveBoat != null && UserSettings.ActiveBoat.DongleGUIDStarboard != null)
            {
                byte[] storedParameterData = ParametersMemory.GetStoredParameterData(Guid.Parse(UserSettings.ActiveBoat.DongleGUIDStarboard), this);
                if (storedParameterData != null)
                {
                    this.bytesStarboard = storedParameterData;
                    this.SourceOfParameterDataStarboard = ParameterDataSource.AppMemory;
                }
            }
        }

        public byte[] GetBytes(Dongle.DrivelineSide  drivelineSide = Dongle.DrivelineSide.Port)
        {
            if (drivelineSide == Dongle.DrivelineSide.Port)
            {
                return this.bytesPort;
            }
            else if (drivelineSide == Dongle.DrivelineSide.Starboard)
            {
                return this.bytesStarboard;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Sets the back-reference before appending. Adding the same parameter twice appends it
        /// twice.
        /// </summary>
        public void AddParameter(Parameter parameter)
        {
            parameter.ParameterGroup = this;
            this.Parameters.Add(parameter);
        }

        /// <summary>
        /// Returns false at the first byte that is not 255. For example, fourteen 255s followed by
        /// a 0 give false on the last byte. An empty array gives true.
        /// </summary>
        public bool Unavailable(Dongle.DrivelineSide drivelineSide = Dongle.DrivelineSide.Port)
        {
            // ToArray copies the buffer, so the loop reads a snapshot even if Update swaps the
            // array meanwhile.
            foreach (var byteItem in this.GetBytes(drivelineSide).ToArray())
            {
                if (byteItem != 255)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The incoming array is kept by reference, not copied. The timestamp is local time.
        /// Without an active boat and a GUID for that side, the new bytes live only in this object
        /// and are not persisted.
        /// </summary>
        internal void Update(Dongle.DrivelineSide drivelineSide, byte[] parameterGroupValues)
        {
            if (drivelineSide == Dongle.DrivelineSide.Port)
            {
                this.bytesPort = parameterGroupValues;
                this.LastUpdatedPort = DateTime.Now;
                this.SourceOfParameterDataPort = ParameterDataSource.Dongle;
                if (UserSettings.ActiveBoat != null && UserSettings.ActiveBoat.DongleGUIDPort != null)
                {
                    ParametersMemory.SetStoredParameterData(Guid.Parse(UserSettings.ActiveBoat.DongleGUIDPort), this);
                }
            }
            else if (drivelineSide == Dongle.DrivelineSide.Starboard)
            {
                this.bytesStarboard = parameterGroupValues;
                this.LastUpdatedStarboard = DateTime.Now;
                this.SourceOfParameterDataStarboard = ParameterDataSource.Dongle;
                if (UserSettings.ActiveBoat != null && UserSettings.ActiveBoat.DongleGUIDStarboard != null)
                {
                    ParametersMemory.SetStoredParameterData(Guid.Parse(UserSettings.ActiveBoat.DongleGUIDStarboard), this, drivelineSide);
                }
            }
            else
            {
                throw new NotImplementedException();
            }

        }
    }
}
