/*
 * Feeds the boat details screen with stored values from UserSettings.ActiveBoat through the IView
 * setters. The fragment calls OnStart on resume and OnStop on pause; between them, any change of
 * the active boat repaints dongle ids, PIN, type and the parameter list.
 * ClearDonglePinAndVersionString sets a flag that makes the next RefreshBoatDetails return early,
 * so the blanked version stays visible.
 */
namespace SelneVio.Android.BoatInfo
{
    using Platform.Helpers;
    using Shared;
    using static Shared.Boat;
    using static Shared.Dongle;
    using Shared.Parameters;
    using System;
    using System.Collections.Generic;

    internal class BoatDetailsPresenter : IPresenter
    {
        private IView _view;
        private List<Parameter> _vesselParameters;
        /// <summary>
        /// Set when a new port dongle is picked; the next RefreshBoatDetails clears it and returns
        /// without touching the view.
        /// </summary>
        private bool _newDongleChosen;

        public BoatDetailsPresenter(IView view)
        {
            _view = view;
        }

        public void OnStart()
        {
            // The screen is painted once before the subscription starts.
            RefreshBoatDetails();
            Shared.Settings.UserSettings.PreferenceActiveBoatChanged += this.ActiveBoatChanged;
        }

        public void OnStop()
        {
            Shared.Settings.UserSettings.PreferenceActiveBoatChanged -= this.ActiveBoatChanged;
        }

        #region IBoatDetailsPresenter
        public void RefreshBoatName()
        {
            _view.SetBoatName(Shared.Settings.UserSettings.ActiveBoat?.Name);
        }

        public void RefreshDongleId(bool starboard)
        {
            _view.SetDongleId(
              starboard
                ? Shared.Settings.UserSettings.ActiveBoat?.DongleGUIDStarboard
                : Shared.Settings.UserSettings.ActiveBoat?.DongleGUIDPort,
                starboard);
        }

        public void RefreshDonglePIN(bool starboard)
        {
            _view.SetDonglePin(
              starboard
                ? Shared.Settings.UserSettings.ActiveBoat?.DonglePINPort
                : Shared.Settings.UserSettings.ActiveBoat?.DonglePINPort,
                starboard);
        }

        public void RefreshInstallationType()
        {
            if (Shared.Settings.UserSettings.ActiveBoat != null)
            {
                _view.SetInstallationType(
                  Shared.Settings.UserSettings.ActiveBoat.Installation);
            }
            else
            {
                // With no active boat EVC is shown as the type.
                _view.SetInstallationType(InstallationType.EVC);
            }
        }

        public void RefreshBoatImage()
        {
            string boatImageUri = ImageHandler.GetBoatImageUri(Shared.Settings.UserSettings.ActiveBoat);
            _view.SetActiveBoatImage(boatImageUri);
        }

        public void RefreshBoatDetails()
        {
            // Example: picking a new dongle sets the flag; on return the fragment resumes, OnStart
            // calls here, the flag resets and the "?" version remains.
            if (_newDongleChosen)
            {
                _newDongleChosen = false;
                return;
            }
            // Twin boats get the twin list and skip the version update, which reads only the port
            // dongle.
            if (Shared.Settings.UserSettings.ActiveBoat?.Installation == InstallationType.TwinNonEVC)
            {
                _vesselParameters = Singleton<ParametersDatabase>.Instance.VesselParametersTwinNonEVC;
            }
            else
            {
                _vesselParameters = Singleton<ParametersDatabase>.Instance.VesselParameters;
                var dongleID = Shared.Settings.UserSettings.ActiveBoat?.DongleGUIDPort;
                _view.UpdateDongleSoftwareVersion(Shared.Settings.DongleSoftwareVersionMemory.GetDongleSoftwareVersionAsString(dongleID), false);
                _view.SetNewVersionAvailable(Shared.Settings.DongleSoftwareVersionMemory.IsUpdateAvailable(dongleID));
            }
            _view.SetBoatDetails(_vesselParameters);
        }

        public void RefreshData()
        {
            // Forces a repaint from the stored boat as if it had just changed.
            this.ActiveBoatChanged(null, null);
        }

        #endregion

        public void ClearDonglePinAndVersionString(string dongleId)
        {
            _newDongleChosen = true;
            // The empty PIN becomes the fragment's pending PIN, which keeps save disabled until a
            // new one is typed.
            _view.SetDonglePin("", false);
            _view.UpdateDongleSoftwareVersion("?", false);
            _view.SetNewVersionAvailable(false);
        }

        private void ActiveBoatChanged(object sender, EventArgs e)
        {
            var boat = Shared.Settings.UserSettings.ActiveBoat;

            if (boat != null)
            {
                _view.SetDongleId(boat.DongleGUIDPort, false);
                _view.SetDonglePin(boat.DonglePINPort, false);
                _view.SetDongleId(boat.DongleGUIDStarboard, true);
                _view.SetInstallationType(boat.Installation);
                // Uses the first-page list sized by the number of drivelines, not the list chosen
                // in RefreshBoatDetails.
                _vesselParameters = Singleton<ParametersDatabase>.Instance.FirstPageParameters(Driveline.GetNumberOfDriveLines());
                _view.SetBoatDetails(_vesselParameters);
            }
        }
    }
}
