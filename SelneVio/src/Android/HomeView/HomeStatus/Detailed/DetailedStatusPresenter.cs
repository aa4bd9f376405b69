/*
 * Keeps one FaultCode and, on each OnStart, pushes its icon, header, engine-hours timestamp,
 * detailed text, and definition with an occurrence count to the view. ComposeEmail builds the
 * subject and body through MailComposer and hands them, with the preferred dealer address, to the
 * view.
 */
using SelneVio.Android.Utilities;
using SelneVio.Platform.FaultCodes;
using SelneVio.Shared.Settings;

namespace SelneVio.Android.HomeView.HomeStatus.Detailed
{
    internal class DetailedStatusPresenter : IPresenter
    {
        private readonly IView _view;
        private readonly FaultCode _faultCode;

        public DetailedStatusPresenter(IView view, FaultCode faultCode)
        {
            _view = view;
            _faultCode = faultCode;
        }

        public void OnStart()
        {
            _view.SetIcon(_faultCode.FaultIcon);
            _view.SetTitle(_faultCode.HeaderText);

            _view.SetEngineHoursTimestamp(_faultCode.EngineHoursWhenActivatedAsString);
            _view.SetLongDetailedText(_faultCode.LongDetailedText);

            _view.SetLongFaultCodeDefinition($"{_faultCode.LongFaultCodeDefinitionText}, Occurences: {GetFaultOccurences()}");
        }

        /// <summary>
        /// J1939 and DM1 formats use their own counters, and any other format uses
        /// FaultCodeOccCounter. Example: a DM1 code with DM1_OccuranceCounter 3 shows its
        /// definition followed by ", Occurences: 3".
        /// </summary>
        private int GetFaultOccurences()
        {
            switch (_faultCode.DTC_format)
            { 
                case FaultCode.DTC_Format.J1939:
                    return _faultCode.J1939_OccuranceCounter;
                case FaultCode.DTC_Format.DM1:
                    return _faultCode.DM1_OccuranceCounter;
            }

            return _faultCode.FaultCodeOccCounter;
        }

        public void OnStop()
        {
        }

        public void ComposeEmail()
        {
            // A missing preferred dealer becomes an empty recipient.
            var dealer = UserSettings.PreferedDealerEmail ?? "";
            var subject = MailComposer.GetSubject(MailComposer.FaultCodeMail.Single, _faultCode);
            var body = MailComposer.GetBody(MailComposer.FaultCodeMail.Single, _faultCode, true);
            _view.SendEmail(dealer, subject, body);
        }
    }
}
