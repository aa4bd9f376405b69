/*
 * Keeps a snapshot of the historic fault codes for the status list. Starting turns on the BLE
 * connection and fault-code gathering singletons, subscribes to HistoricalFaultCodesChanged and
 * takes an immediate copy; stopping only removes the subscription. Row binding, the count and
 * clicks all index that copy, and each change replaces it and redraws the whole list. The menu
 * actions become view requests: an email to the stored dealer address, or a confirmation dialog
 * before clearing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelneVio.Platform.FaultCodes;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.FaultCodes;
using SelneVio.Shared.Settings;

namespace SelneVio.Android.HomeView.HomeStatus
{
    class StatusHomePresenter : IPresenter
    {
        private readonly IView _view;

        /// <summary>
        /// Replaced as a whole, never changed in place, so the count and row indexes stay
        /// consistent until the next NotifyDataSetChanged.
        /// </summary>
        private List<FaultCode> _faultCodes = new List<FaultCode>();

        public StatusHomePresenter(IView view)
        {
            _view = view;
        }

        public void OnStart()
        {
            SubscribeSignals();
            // Called directly so the list is filled at once instead of waiting for the next
            // change.
            FaultCodesWasUpdatedEvent(this, EventArgs.Empty);
        }

        public void OnStop()
        {
            UnsubscribeSignals();
        }

        private void SubscribeSignals()
        {
            // OnStop does not reset these two flags, so they stay set after the presenter stops.
            Singleton<BLECommunication>.Instance.ConnectionWanted = true;
            
            Singleton<FaultCodeHandlerGatherer>.Instance.SubscribeToFaultCodes = true;
            HistoricalFaultCodes.HistoricalFaultCodesChanged += FaultCodesWasUpdatedEvent;
        }
        
        private void UnsubscribeSignals()
        {
            HistoricalFaultCodes.HistoricalFaultCodesChanged -= FaultCodesWasUpdatedEvent;
        }

        private void FaultCodesWasUpdatedEvent(object sender, EventArgs args)
        {
            // ToList copies the source, so later changes to it do not alter rows until the next
            // event.
            _faultCodes = HistoricalFaultCodes.HistoricalFaultCodeList.ToList();
            _view.AdapterNotifyDatasetChanged();
        }

        /// <summary>
        /// The position comes from the adapter and must be below the current count.
        /// </summary>
        public void OnBindFaultCodeRowViewAtPosition(IFaultCodeViewRow faultCodeViewRow, int position)
        {
            faultCodeViewRow.SetTitle(_faultCodes[position].HeaderText);
            faultCodeViewRow.SetIcon(_faultCodes[position].FaultIcon);
            faultCodeViewRow.SetEngineHoursWhenActivated(_faultCodes[position].EngineHoursWhenActivatedAsString);
        }

        public int GetFaulCodeRowsCount()
        {
            return _faultCodes.Count;
        }

        public void OnFaultCodeClick(int position)
        {
            _view.OpenDetailedFaultCode(_faultCodes[position]);
        }

        public void ComposeEmail()
        {
            // A missing dealer address becomes an empty string.
            var dealer = UserSettings.PreferedDealerEmail ?? "";
            var subject = Utilities.MailComposer.GetSubject(Utilities.MailComposer.FaultCodeMail.Historic);
            var body = Utilities.MailComposer.GetBody(Utilities.MailComposer.FaultCodeMail.Historic);

            _view.SendEmail(dealer, subject, body);
        }

        /// <summary>
        /// Passes the localized title, message and button texts to the view; deletion happens only
        /// if the user confirms.
        /// </summary>
        public void DeleteHistoricData()
        {
            _view.ShowDeletionPopup(App.GetLocalizedString(Resource.String.dialog_text_clear_stored_faults),
                App.GetLocalizedString(Resource.String.dialog_message_clear_stored_faults), 
                App.GetLocalizedString(Resource.String.dialog_ok),
                App.GetLocalizedString(Resource.String.dialog_cancel));
        }
    }
}
