/*
 * Builds the subject and body of a mail that shares fault codes, either as a list of historic or
 * active faults or as one fault. GetBody first sets the shared static line break to "\n" for plain
 * text or "<br>" for HTML. It then writes one block per fault and appends a report of port and
 * starboard parameters, and every helper that writes line breaks reads that field. Subjects join
 * both chassis numbers with a localized label or the fault header, and for the single fault and
 * the active list also the current date. Chassis numbers, engine hours and parameters are read
 * from singleton databases each time a method is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelneVio.Platform.FaultCodes;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Helpers;
using SelneVio.Shared.Models;
using SelneVio.Shared.Parameters;

namespace SelneVio.Android.Utilities
{
    public static class MailComposer
    {
        /// <summary>
        /// Chooses what a mail covers: Historic and Active take the whole list from their store,
        /// while Single describes only the FaultCode passed in.
        /// </summary>
        public enum FaultCodeMail
        {
            Historic,
            Active,
            Single
        }

        /// <summary>
        /// For Single, faultCode must be non-null because its HeaderText is read; the list kinds
        /// ignore it, and a value outside the enum returns null. A missing starboard chassis number
        /// shows as "-", giving for example "123, -, header, date".
        /// </summary>
        public static string GetSubject(FaultCodeMail faultCodeMail, FaultCode faultCode = null)
        {
            switch (faultCodeMail)
            {
                case FaultCodeMail.Historic:
                case FaultCodeMail.Active:
                    return GetListSubject(faultCodeMail);
                case FaultCodeMail.Single:
                    // ToShortDateString follows the current culture's date format, unlike the
                    // fixed pattern used by the Active list subject.
                    var date = DateTime.Now.ToShortDateString();
                    return $"{GetChassisId(true)}, {GetChassisId(false)}, {faultCode.HeaderText}, {date}";
            }
            return null;
        }
        
        /// <summary>
        /// Static and shared by every call; each GetBody overwrites it, so the description and
        /// template helpers always use the mode of the most recent GetBody call.
        /// </summary>
        private static string _newLine = "<br>";

        public static string GetBody(FaultCodeMail faultCodeMail, FaultCode faultCode = null, bool plainText = true)
        {
            // Must be set before the description and template helpers run, since they read the
            // field and not the plainText argument.
            _newLine = plainText ? "\n" : "<br>";

            string body;
            switch (faultCodeMail)
            {
                case FaultCodeMail.Historic:
                case FaultCodeMail.Active:
                    body = GetFaultDescription(faultCodeMail, plainText);
                    break;
                case FaultCodeMail.Single:
                    body = GetSingleFaultDescription(faultCode, plainText);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(faultCodeMail), faultCodeMail, null);
            }
            // The appended parameter report uses the same mode as the fault text above it.
            body += plainText? CreatePlainDealerTemplate() : CreateDealerTemplate();
            return body;

        }

        private static string GetSingleFaultDescription(FaultCode faultCode, bool plainText)
        {
            // In HTML mode the header is bolded; in plain mode it is written as it is.
            string body = plainText ? faultCode.HeaderText + _newLine : DealerHtmlTemplate.BoldText(faultCode.HeaderText) + _newLine;

            // The definition text is written only together with the detailed text, so an empty
            // detailed text drops both lines.
            if (!string.IsNullOrEmpty(faultCode.LongDetailedText))
            {
                body += faultCode.LongDetailedText + _newLine;
                body += faultCode.LongFaultCodeDefinitionText + _newLine;
            }

            // All formats write the same three localized labels and differ only in their sources;
            // DM1 shows the current port engine hours instead of hours at activation, and "-" for
            // the driveline instance.
            switch (faultCode.DTC_format)
            {
                case FaultCode.DTC_Format.J1939:
                    body += $"{App.GetLocalizedString(Resource.String.ShareFaultCode1)}: {faultCode.EngineHoursWhenActivatedAsString}{_newLine}";
                    body += $"{App.GetLocalizedString(Resource.String.ShareFaultCode2)}: {faultCode.FaultCodeDrivelineInstance}{_newLine}";
                    body += $"{App.GetLocalizedString(Resource.String.ShareFaultCode3)}: {faultCode.J1939_OccuranceCounter}{_newLine}";
                    break;
                case FaultCode.DTC_Format.DM1:
                    body += $"{App.GetLocalizedString(Resource.String.ShareFaultCode1)}: {GetEngineHours(true)}{_newLine}";
                    body += $"{App.GetLocalizedString(Resource.String.ShareFaultCode2)}: -{_newLine}";
                    body += $"{App.GetLocalizedString(Resource.String.ShareFaultCode3)}: {faultCode.DM1_OccuranceCounter}{_newLine}";
                    break;
                default:
                    body += $"{App.GetLocalizedString(Resource.String.ShareFaultCode1)}: {faultCode.EngineHoursWhenActivatedAsString}{_newLine}";
                    body += $"{App.GetLocalizedString(Resource.String.ShareFaultCode2)}: {faultCode.FaultCodeDrivelineInstance}{_newLine}";
                    body += $"{App.GetLocalizedString(Resource.String.ShareFaultCode3)}: {faultCode.FaultCodeOccCounter}{_newLine}";
                    break;
            }

            // The extra blank line separates consecutive faults when GetFaultDescription joins
            // several blocks.
            body += _newLine;
            return body;
        }

        /// <summary>
        /// Collects the Historic or Active fault list and describes each fault in turn; GetBody
        /// appends the dealer template.
        /// </summary>
        private static string GetFaultDescription(FaultCodeMail faultCodeMail, bool plainText)
        {
            var body = string.Empty;
            var faultCodes = new List<FaultCode>();

            switch (faultCodeMail)
            {
                case FaultCodeMail.Historic:
                    faultCodes = HistoricalFaultCodes.HistoricalFaultCodeList.ToList();
                    // Jumps to the Single case so that both list kinds share one loop after
                    // filling faultCodes.
                    goto case FaultCodeMail.Single;

                case FaultCodeMail.Active:
                    faultCodes = Singleton<Shared.FaultCodes.FaultCodeHandlerGatherer>.Instance.FaultCodesList.ToList();
                    goto case FaultCodeMail.Single;

                // Reached directly for Single, the list is still empty, so the result is an empty
                // string; an empty store also gives "".
                case FaultCodeMail.Single:
                    foreach (var faultCode in faultCodes)
                    {
                        body += GetSingleFaultDescription(faultCode, plainText);
                    }
                    return body;
            }

            // Reached only for a value outside the enum, since every defined case returns.
            throw new ArgumentOutOfRangeException();
        }

        private static string GetListSubject(FaultCodeMail faultCodeMail)
        {
            // Uses a fixed year-month-day pattern that the culture cannot change; only the Active
            // subject includes it.
            var date = DateTime.Now.ToString("yyyy-MM-dd");

            switch (faultCodeMail)
            {
                case FaultCodeMail.Historic:
                    return $"{GetChassisId(true)}, {GetChassisId(false)}, {App.GetLocalizedString(Resource.String.FaultCodesHistoric)}";
                case FaultCodeMail.Active:
                    return $"{App.GetLocalizedString(Resource.String.FaultCodesActive)} {App.GetLocalizedString(Resource.String.DetailsListChassiNrKey)}: {GetChassisId(true)}, {GetChassisId(false)}, {date}";
            }

            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// True reads the PT chassis parameter and false the SB one; First throws
        /// InvalidOperationException if the parameter has no entries, and a null value becomes "-".
        /// </summary>
        private static string GetChassisId(bool port)
        {
            var chassisId = port
                ? Singleton<ParametersDatabase>.Instance.EVCAbout_ChassiNrPT.Parameters.First().Value(Dongle.DrivelineSide.Port)
                : Singleton<ParametersDatabase>.Instance.EVCAbout_ChassiNrSB.Parameters.First().Value(Dongle.DrivelineSide.Port);
            return chassisId?.ToString() ?? "-";
        }

        private static string GetEngineHours(bool port)
        {
            var hours = port ? Singleton<SignalDatabase>.Instance.EngineHoursPort.LastValidValue
                : Singleton<SignalDatabase>.Instance.EngineHoursStarboard.LastValidValue;
            // The F0 format rounds to whole hours, so 1234.6 becomes "1235"; with no valid value
            // yet the result is "-".
            return hours?.ToString("F0") ?? "-";
        }

        private static string CreateDealerTemplate()
        {
            var portParameterData = ParameterDatabaseHelper.FetchParametersFor(ParameterDatabaseHelper.ParameterIndex.Port);
            var starboardParameterData = ParameterDatabaseHelper.FetchParametersFor(ParameterDatabaseHelper.ParameterIndex.Starboard);

            var stringBuilder = new StringBuilder();

            // The heading is bolded, then sized; its breaks are "<br>" here because GetBody
            // selected HTML.
            stringBuilder.Append(DealerHtmlTemplate.MediumText(DealerHtmlTemplate.BoldText(_newLine + "EVC info: " + _newLine + _newLine)));

            var parameterDataSource = new List<List<ParameterData>>
            {
                portParameterData,
                starboardParameterData
            };

            foreach (var parameterData in parameterDataSource)
            {
                // A reference comparison marks the first list as port; any list that is not that
                // same instance is treated as starboard.
                var port = parameterData == portParameterData;
                stringBuilder.Append(DealerHtmlTemplate.MediumText(port ? DealerHtmlTemplate.BoldText(App.GetLocalizedString(Resource.String.DrivelinePort)) : DealerHtmlTemplate.BoldText(App.GetLocalizedString(Resource.String.DrivelineStarboard))));
                stringBuilder.Append(_newLine);
                stringBuilder.Append(DealerHtmlTemplate.MediumText($"{App.GetLocalizedString(Resource.String.DetailsListChassiNrKey)}: {GetChassisId(port)}{_newLine}"));
                stringBuilder.Append(DealerHtmlTemplate.MediumText($"{App.GetLocalizedString(Resource.String.ShareFaultCode1)}: {GetEngineHours(port)}{_newLine}"));
                stringBuilder.Append(_newLine);
                // Each side gets its own table, opened here and closed after its sections.
                stringBuilder.Append(DealerHtmlTemplate.OpenTable());
                foreach (var section in parameterData)
                {
                    stringBuilder.Append(DealerHtmlTemplate.Section(section.SectionName));
                    foreach (var param in section.Parameters)
                    {
                        var name = param.FriendlyName; 
                        var value = param.Value(Dongle.DrivelineSide.Port);
                        // Booleans go to the bool overload of TableRow; anything else becomes a
                        // string, with "-" for null, which is stored back in value so the string
                        // cast succeeds.
                        if (value is bool)
                            stringBuilder.Append(DealerHtmlTemplate.TableRow(name, (bool)value));
                        else
                        {
                            value = value != null ? value.ToString() : "-";
                            stringBuilder.Append(DealerHtmlTemplate.TableRow(name, (string)value));
                        }
                    }
                    // An empty row separates one section from the next inside the table.
                    stringBuilder.Append(DealerHtmlTemplate.EmptyRow());
                }
                stringBuilder.Append(DealerHtmlTemplate.CloseTable());

            }

            return stringBuilder.ToString();
        }

        private static string CreatePlainDealerTemplate()
        {
            var portParameterData = ParameterDatabaseHelper.FetchParametersFor(ParameterDatabaseHelper.ParameterIndex.Port);
            var starboardParameterData = ParameterDatabaseHelper.FetchParametersFor(ParameterDatabaseHelper.ParameterIndex.Starboard);

            var stringBuilder = new StringBuilder();

            stringBuilder.Append(_newLine + "EVC info: " + _newLine + _newLine);

            var parameterDataSource = new List<List<ParameterData>>
            {
                portParameterData,
                starboardParameterData
            };

            foreach (var parameterData in parameterDataSource)
            {
                var port = parameterData == portParameterData;
                // Rule lines frame the side name, chassis number and engine hours so that each
                // side stands out in plain text.
                stringBuilder.Append("=====================");
                stringBuilder.Append(_newLine);
                stringBuilder.Append(port ? App.GetLocalizedString(Resource.String.DrivelinePort) : App.GetLocalizedString(Resource.String.DrivelineStarboard));
                stringBuilder.Append(_newLine);                
                stringBuilder.Append($"{App.GetLocalizedString(Resource.String.DetailsListChassiNrKey)}: {GetChassisId(port)}{_newLine}");
                stringBuilder.Append($"{App.GetLocalizedString(Resource.String.ShareFaultCode1)}: {GetEngineHours(port)}{_newLine}");
                stringBuilder.Append("=====================");
                stringBuilder.Append(_newLine);
                stringBuilder.Append(_newLine);
                foreach (var section in parameterData)
                {
                    stringBuilder.Append(section.SectionName);
                    stringBuilder.Append(_newLine);
                    // The underscore rule sits under the section name and above its parameter
                    // lines.
                    stringBuilder.Append("_____________________");
                    stringBuilder.Append(_newLine);
                    foreach (var param in section.Parameters)
                    {
                        var name = param.FriendlyName;
                        var value = param.Value(Dongle.DrivelineSide.Port);

                        if (value is bool)
                        { 
                            // Booleans are written as "yes" or "no" after the arrow, for example
                            // "Enabled   --- yes".
                            var format = (bool) value ? "yes" : "no";                           
                            stringBuilder.Append($"{name}   --- {format}");
                        }
                        else
                        {
                            // A value of 5 named Trim gives "Trim   --- 5", while null gives "Trim
                            // -" with no arrow.
                            value = value != null ? $"--- {value}" : "-";
                            stringBuilder.Append($"{name}   {value}");
                        }
                        stringBuilder.Append(_newLine);
                    }
                    // A blank line ends each section; the next side starts directly with its rule
                    // line.
                    stringBuilder.Append(_newLine);
                }

            }

            return stringBuilder.ToString();
        }

    }
}
