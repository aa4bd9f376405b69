/*
 * Event argument types for the over-the-air download (progress, state, a services flag and block
 * size) and a software package type. The package parses its version string and derives its binary
 * file name and release notes from it.
 */
using System;

namespace SelneVio.Platform.OAD
{
    public class ProgressChangedEventArgs : EventArgs
    {
        public float Progress;
        public ProgressChangedEventArgs(float progress)
        {
            Progress = progress;
        }
    }

    public class StateChangedEventArgs : EventArgs
    {
        public OverTheAirDownloader.OADState State;
        public StateChangedEventArgs(OverTheAirDownloader.OADState state)
        {
            State = state;
        }
    }

    public class ServicesAndCharacteristicsNeedUpdatingEventArgs : EventArgs
    {
        public bool ServicesAndCharacteristicsNeedUpdating;
        public ServicesAndCharacteristicsNeedUpdatingEventArgs(bool value)
        {
            ServicesAndCharacteristicsNeedUpdating = value;
        }
    }

    public class BlockSizeChangedEventArgs : EventArgs
    {
        public int? Size;
        public BlockSizeChangedEventArgs(int? value)
        {
            Size = value;
        }
    }

    public class OADSoftwarePackage
    {
        public Version Version;
        public string BinFilename => $"NMBTGW_BLE_{Version}.bin";
        public string ReleaseNotes => Version == new Version("1.0.23.0") ? "Fixes iOS bonding issue on iOS 11.3 or greater." : "General bugfixes and robustness improvements.";

        private string _versionStr;

        public OADSoftwarePackage(string version)
        {
            // Every "v" is removed before parsing, so "v1.0.23" becomes "1.0.23"; a string that
            // Version cannot parse throws.
            _versionStr = version.Replace("v", "");
            Version = new Version(_versionStr);
        }

        public override string ToString()
        {
            return Version.ToString();
        }
    }
}
