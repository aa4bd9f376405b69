/*
 * Turns live vessel signals into value updates for a dashboard of large, small and square gauges
 * whose content the user can pick. The shown gauges are kept as GaugeAttributes in _visibleGauges,
 * built from the content type saved for each position. When the user picks new content, a unit
 * setting changes, or a content type's driveline state changes, the matching entry is swapped and
 * presenterDelegate is told the old and new attributes. ViewDidAppear subscribes to unit-setting
 * and signal events and then pushes every database value; ViewDidDisappear removes the
 * subscriptions. Each signal batch goes through DelegateDatabaseValues to a per-content method
 * that scales the reading to a 0..1 needle position, formats its text and sends both to
 * presenterDelegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SelneVio.Android.Utilities;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Settings;
using SelneVio.Shared.Units;

namespace SelneVio.Shared
{
    /// <summary>
    /// presenterDelegate is a public field set from outside; every call to it is null-conditional,
    /// so any updates computed before it is set are dropped rather than queued.
    /// </summary>
    public class MyViewPresenter : MyViewInterface
    {
        /// <summary>
        /// Tick label counts; GetNumberOfTicks picks between them by content type, not by the kind
        /// of gauge the content sits on.
        /// </summary>
        const uint _numberOfTicksLargeGauges = 7;
        const uint _numberOfTicksSmallGauges = 6;

        private MyViewDisplayDescriptor _displayDescriptor;
        public MyViewPresenterDelegate presenterDelegate;
        private List<GaugeContentType> __contentTypeAvailableForLargeGaugeType;
        private List<GaugeContentType> __contentTypeAvailableForSmallGaugeType;
        private List<GaugeContentType> __contentTypeAvailableForSquareGaugeType;
        /// <summary>
        /// Each list is built on first read and cached in the matching double-underscore field, and
        /// is what the content picker offers for that gauge type; Voltage is offered on both small
        /// and square gauges.
        /// </summary>
        List<GaugeContentType> _contentTypeAvailableForLargeGaugeType => __contentTypeAvailableForLargeGaugeType ?? (__contentTypeAvailableForLargeGaugeType = new List<GaugeContentType>()
        {
            GaugeContentType.Speed,
            GaugeContentType.EngineSpeed
        });
        List<GaugeContentType> _contentTypeAvailableForSmallGaugeType => __contentTypeAvailableForSmallGaugeType ?? (__contentTypeAvailableForSmallGaugeType = new List<GaugeContentType>()
        {
            GaugeContentType.Fuel,
            GaugeContentType.OilPressure,
            GaugeContentType.CoolantTemperature,
            GaugeContentType.Voltage,
            GaugeContentType.RudderAngle
        });
        List<GaugeContentType> _contentTypeAvailableForSquareGaugeType => __contentTypeAvailableForSquareGaugeType ?? (__contentTypeAvailableForSquareGaugeType = new List<GaugeContentType>()
        {
            GaugeContentType.PowerTrim,
            GaugeContentType.PowerTrimRelative,
            GaugeContentType.Voltage,
            GaugeContentType.Depth
        });

        /// <summary>
        /// A gauge is identified by Type plus Index, not by its place in this list; replacements
        /// remove and re-append, so list order does not follow screen order.
        /// </summary>
        private List<GaugeAttributes> _visibleGauges = new List<GaugeAttributes>();
        /// <summary>
        /// Last driveline state seen for each content type, one state covering port and starboard
        /// together; it is used to skip unchanged states and to style a gauge that has just been
        /// switched to that content.
        /// </summary>
        private Dictionary<GaugeContentType, Driveline.DrivelineState> _gaugeContentTypeDrivelineStateDict = new Dictionary<GaugeContentType, Driveline.DrivelineState>();
        private List<GaugeAttributes> _enquedReplacementGaugeAttributes = new List<GaugeAttributes>();

        public MyViewPresenter(MyViewDisplayDescriptor displayDescriptor)
        {
            _displayDescriptor = displayDescriptor;
            // Needs the user settings to be readable, since each position's content type comes
            // from them.
            CreateInitialGaugeAttributes(displayDescriptor);
        }

        /// <summary>
        /// Builds a single large gauge at index 0 for the given content without reading saved
        /// positions; _displayDescriptor is left null.
        /// </summary>
        public MyViewPresenter(GaugeContentType contentType)
        {
            var minimumValue = GetMinimumDisplayValue(contentType);
            var maximumValue = UnitsRepresentation.GetMaximumDisplayValue(contentType);
            // The label count, minimum and maximum all depend on the content type, so a Speed
            // gauge and an EngineSpeed gauge get different label sets.
            var gaugeValues = CalculatedGaugeValues(GetNumberOfTicks(contentType), minimumValue, maximumValue);
            var style = GaugeAttributes.GetGaugeStyle(GaugeType.Large, contentType, default(Driveline.DrivelineState?));
            var gaugeAttributes = GaugeAttributes.Create(GaugeType.Large, contentType, style, 0, gaugeValues, default(Driveline.DrivelineState?)).Value;
            _visibleGauges.Add(gaugeAttributes);
        }

        /// <summary>
        /// The four listed contents get six labels; every other content, including RudderAngle and
        /// the square-gauge contents, gets seven.
        /// </summary>
        private uint GetNumberOfTicks(GaugeContentType contentType)
        {
            switch (contentType)
            {
                case GaugeContentType.CoolantTemperature:
                case GaugeContentType.Fuel:
                case GaugeContentType.OilPressure:
                case GaugeContentType.Voltage:
                    return _numberOfTicksSmallGauges;
                default:
                    return _numberOfTicksLargeGauges;
            }
        }

        /// <summary>
        /// Reads the saved content for each position and builds as many gauges of each kind as the
        /// descriptor asks for; the arrays hold two large, three small and two square positions, so
        /// a larger count in the descriptor throws IndexOutOfRangeException. Every gauge starts
        /// with a null driveline state, which the signal handlers fill in later.
        /// </summary>
        private void CreateInitialGaugeAttributes(MyViewDisplayDescriptor displayDescriptor)
        {
            GaugeContentType[] largeGaugeContentTypes = { UserSettings.GetGaugeContentTypeForGaugePosition(GaugePosition.LargeGauge0), UserSettings.GetGaugeContentTypeForGaugePosition(GaugePosition.LargeGauge1) };
            // The loop counter becomes the gauge's Index, which MapIndexToGaugePosition turns back
            // into a saved position when the user changes the content.
            for (uint i = 0; i < displayDescriptor.NumberOfLargeGauges; i++)
            {
                var contentType = largeGaugeContentTypes[i];
                var minimumValue = GetMinimumDisplayValue(contentType);
                var maximumValue = UnitsRepresentation.GetMaximumDisplayValue(contentType);
                var gaugeValues = CalculatedGaugeValues(GetNumberOfTicks(contentType), minimumValue, maximumValue);
                var style = GaugeAttributes.GetGaugeStyle(GaugeType.Large, contentType, default(Driveline.DrivelineState?));
                _visibleGauges.Add(GaugeAttributes.Create(GaugeType.Large, contentType, style, i, gaugeValues, default(Driveline.DrivelineState?)).Value);
            }

            GaugeContentType[] smallGaugeContentTypes = { UserSettings.GetGaugeContentTypeForGaugePosition(GaugePosition.SmallGauge0), UserSettings.GetGaugeContentTypeForGaugePosition(GaugePosition.SmallGauge1), UserSettings.GetGaugeContentTypeForGaugePosition(GaugePosition.SmallGauge2) };
            for (uint i = 0; i < displayDescriptor.NumberOfSmallGauges; i++)
            {
                var contentType = smallGaugeContentTypes[i];
                var minimumValue = GetMinimumDisplayValue(contentType);
                var maximumValue = UnitsRepresentation.GetMaximumDisplayValue(contentType);
                var gaugeValues = CalculatedGaugeValues(GetNumberOfTicks(contentType), minimumValue, maximumValue);
                var style = GaugeAttributes.GetGaugeStyle(GaugeType.Small, smallGaugeContentTypes[i], default(Driveline.DrivelineState?));
                _visibleGauges.Add(GaugeAttributes.Create(GaugeType.Small, contentType, style, i, gaugeValues, default(Driveline.DrivelineState?)).Value);
            }

            GaugeContentType[] squareGaugeContentTypes = { UserSettings.GetGaugeContentTypeForGaugePosition(GaugePosition.SquareGauge0), UserSettings.GetGaugeContentTypeForGaugePosition(GaugePosition.SquareGauge1) };
            for (uint i = 0; i < displayDescriptor.NumberOfSquares; i++)
            {
                var style = GaugeAttributes.GetGaugeStyle(GaugeType.Square, squareGaugeContentTypes[i], default(Driveline.DrivelineState?));
                // Square gauges carry no tick labels, so an empty array stands in for the
                // CalculatedGaugeValues result.
                _visibleGauges.Add(GaugeAttributes.Create(GaugeType.Square, squareGaugeContentTypes[i], style, i, new string[0], default(Driveline.DrivelineState?)).Value);
            }
        }

        /// <summary>
        /// Pairs with ViewDidAppear: removing a handler that was never added does nothing, but two
        /// appears with no disappear between them would add every handler twice and run each update
        /// twice.
        /// </summary>
        public void ViewDidDisappear()
        {
            UserSettings.PreferenceSpeedMeasurementSystemChanged -= SpeedUnitSettingChanged;
            UserSettings.PreferenceOverallMeasurementSystemChanged -= MeasuringUnitSettingChanged;
            
            Singleton<BLECommunication>.Instance.SignalsWereUpdated -= HandleUpdatedSignalsAsync;
        }

        /// <summary>
        /// Subscribes first and then pushes, so the full refresh already has the live handlers in
        /// place for any update that follows it.
        /// </summary>
        public void ViewDidAppear()
        {
            UserSettings.PreferenceSpeedMeasurementSystemChanged += SpeedUnitSettingChanged;
            UserSettings.PreferenceOverallMeasurementSystemChanged += MeasuringUnitSettingChanged;
            
            Singleton<BLECommunication>.Instance.SignalsWereUpdated += HandleUpdatedSignalsAsync;
            // Passing null makes DelegateDatabaseValues treat every signal as updated, so each
            // visible gauge gets its current value and driveline state.
            DelegateDatabaseValues(null);  // Push values to gauges.
        }

        #region Public methods
        public GaugeAttributes[] GetVisibleGauges()
        {
            // A copy is returned, so callers cannot change the presenter's list by editing the
            // array.
            return _visibleGauges.ToArray();
        }

        /// <summary>
        /// The delegate shows a picker limited to contents allowed on this gauge type; the choice
        /// comes back through DidChangeContentTypeForGauge.
        /// </summary>
        public void DidTapGauge(GaugeAttributes gaugeAttributes)
        {
            var possibleContentTypes = ContentTypeAvailableForGaugeType(gaugeAttributes.Type);
            presenterDelegate?.PresentGaugeContentPicker(this, gaugeAttributes, possibleContentTypes.ToArray());
        }

        /// <summary>
        /// Saves the choice first, then builds fresh attributes with labels and the cached
        /// driveline state for the new content, swaps them in and pushes all values so the new
        /// gauge is not left empty until the next signal batch.
        /// </summary>
        public void DidChangeContentTypeForGauge(GaugeContentType toContentType, GaugeType type, uint index)
        {
            // For example a small gauge at index 1 maps to position value 3 and a square gauge at
            // index 0 to 5.
            var gaugePosition = MapIndexToGaugePosition(index, type);
            UserSettings.SetGaugeContentTypeForGaugePosition(toContentType, gaugePosition);

            var minimum = GetMinimumDisplayValue(toContentType);
            var maximum = UnitsRepresentation.GetMaximumDisplayValue(toContentType);
            var ticks = CalculatedGaugeValues(GetNumberOfTicks(toContentType), minimum, maximum);  // Relative gauge values, if any.
            Driveline.DrivelineState? state;
            // If no signal for the new content has produced a state yet, the style and attributes
            // are built with a null state.
            if (_gaugeContentTypeDrivelineStateDict.TryGetValue(toContentType, out Driveline.DrivelineState stateValue))
                state = stateValue;
            else
                state = null;
            var style = GaugeAttributes.GetGaugeStyle(type, toContentType, state);
            var newGaugeAttributes = GaugeAttributes.Create(type, toContentType, style, index, ticks, state);
            // When Create yields no value the shown gauge stays as it was, although the new
            // content is already saved in the settings.
            if (newGaugeAttributes.HasValue)
                ReplaceVisibleAttribute(type, index, newGaugeAttributes.Value);

            DelegateDatabaseValues(null);  // To set the gauge state initially, and to update the value in real time.
        }
        #endregion


        #region Public methods and corresponding helpers
        /// <summary>
        /// Both unit handlers ignore the event arguments and read the current preference from
        /// UserSettings.
        /// </summary>
        private void SpeedUnitSettingChanged(object sender, EventArgs e)
        {
            UpdateSpeedUnit(UserSettings.PreferenceSpeedMeasurementSystem);
        }

        private void MeasuringUnitSettingChanged(object sender, EventArgs e)
        {
            UpdateMeasuringUnit(UserSettings.PreferenceOverallMeasurementSystem);
        }

        /// <summary>
        /// True from the first update that reports a lost connection until an update arrives while
        /// connected; it is shared by every pending call of HandleUpdatedSignalsAsync.
        /// </summary>
        bool connectionLost;

        /// <summary>
        /// An update while connected clears the flag and pushes its signals. The first update that
        /// finds the link lost sets the flag and waits five seconds; later lost-link updates return
        /// at once because the flag is already set. If a connected update clears the flag during
        /// the wait, the waiting call returns without pushing; otherwise it pushes the signal list
        /// it was given.
        /// </summary>
        public async void HandleUpdatedSignalsAsync(object sender, SignalUpdatedEventArgs args)
        {
            // Clearing here is what lets a call still waiting in Task.Delay see false and drop its
            // older signal list.
            if (connectionLost && !Singleton<BLECommunication>.Instance.ConnectionLost)
            {
                connectionLost = false;
            }

            if (Singleton<BLECommunication>.Instance.ConnectionLost)
            {
                // Introduced to smooth over immediate spurious disconnects - but old gauge values are still being used during new connections, sadly.
                if (connectionLost) 
                    return;
                connectionLost = true;

                PopupDebugMessaging.ShowPopup("<myviewPresenter> Connection lost, waiting 5 seconds");
                // Only this first call waits; others arriving meanwhile while still disconnected
                // return at the flag check above.
                await Task.Delay(5000);

                if (!connectionLost)
                {
                    PopupDebugMessaging.ShowPopup("<myviewPresenter> Connection has been restored within 5 second");
                    return;
                }
                else
                    PopupDebugMessaging.ShowPopup("<myviewPresenter> Connection has not been restored. Showing null values");
            }

            // After a failed wait the flag stays true, so later disconnected updates return
            // without waiting or pushing until a connected update clears it.
            DelegateDatabaseValues(args.UpdatedSignals);
        }

        /// <summary>
        /// Gathers replacements first and swaps them afterwards, because ReplaceVisibleAttribute
        /// changes _visibleGauges and changing a List&lt;T&gt; while foreach walks it throws
        /// InvalidOperationException; the two unit methods below use the same two-pass pattern.
        /// </summary>
        private void UpdateDrivelineState(GaugeContentType contentType, Driveline.DrivelineState drivelineState)
        {
            var newGaugeAttributesList = new List<GaugeAttributes>();
            foreach (var attribute in _visibleGauges)
            {
                if (attribute.ContentType == contentType)
                {
                    var newGaugeAttributes = attribute.WithDrivelineState(drivelineState);
                    newGaugeAttributesList.Add(newGaugeAttributes);
                }
            }

            foreach (var newAttribute in newGaugeAttributesList)
                ReplaceVisibleAttribute(newAttribute.Type, newAttribute.Index, newAttribute);
        }

        /// <summary>
        /// Every Speed gauge is rebuilt with the new unit and with labels recomputed from the Speed
        /// minimum and maximum display values.
        /// </summary>
        private void UpdateSpeedUnit(UserSettings.SpeedMeasurementSystem speedUnit)
        {
            var updatedGaugeAttributesList = new List<GaugeAttributes>();
            foreach (var attribute in _visibleGauges)
            {
                if (attribute.ContentType == GaugeContentType.Speed)
                {
                    var contentType = GaugeContentType.Speed;  // Just to make absolutely sure.
                    var minimumValue = GetMinimumDisplayValue(contentType);
                    var maximumValue = UnitsRepresentation.GetMaximumDisplayValue(contentType);
                    var gaugeValues = CalculatedGaugeValues(GetNumberOfTicks(contentType), minimumValue, maximumValue);
                    var updatedGaugeAttributes = attribute.WithSpeedUnit(speedUnit, gaugeValues);
                    updatedGaugeAttributesList.Add(updatedGaugeAttributes);
                }

            }

            foreach (var updated in updatedGaugeAttributesList)
                ReplaceVisibleAttribute(updated.Type, updated.Index, updated);
        }

        /// <summary>
        /// Only coolant temperature, oil pressure and depth gauges are rebuilt; the three branches
        /// do the same work and differ only in which content they match.
        /// </summary>
        private void UpdateMeasuringUnit(UserSettings.OverallMeasurementSystem measuringUnit)
        {
            var updatedGaugeAttributesList = new List<GaugeAttributes>();
            foreach (var attribute in _visibleGauges)
            {
                if (attribute.ContentType == GaugeContentType.CoolantTemperature)
                {
                    var updatedGaugeAttributes = UpdatedGaugeAttributes(attribute, attribute.ContentType, measuringUnit);
                    updatedGaugeAttributesList.Add(updatedGaugeAttributes);
                }
                else if (attribute.ContentType == GaugeContentType.OilPressure)
                {
                    var updatedGaugeAttributes = UpdatedGaugeAttributes(attribute, attribute.ContentType, measuringUnit);
                    updatedGaugeAttributesList.Add(updatedGaugeAttributes);
                }
                else if (attribute.ContentType == GaugeContentType.Depth)
                {
                    var updatedGaugeAttributes = UpdatedGaugeAttributes(attribute, attribute.ContentType, measuringUnit);
                    updatedGaugeAttributesList.Add(updatedGaugeAttributes);
                }
            }

            foreach (var newAttribute in updatedGaugeAttributesList)
                ReplaceVisibleAttribute(newAttribute.Type, newAttribute.Index, newAttribute);
        }

        /// <summary>
        /// Recomputes the labels for the content type and hands them to WithMeasuringUnit together
        /// with the new system, keeping the gauge's type and index.
        /// </summary>
        private GaugeAttributes UpdatedGaugeAttributes(GaugeAttributes oldAttributes, GaugeContentType contentType, UserSettings.OverallMeasurementSystem measuringUnit)
        {
            var minimumValue = GetMinimumDisplayValue(contentType);
            var maximumValue = UnitsRepresentation.GetMaximumDisplayValue(contentType);
            var gaugeValues = CalculatedGaugeValues(GetNumberOfTicks(contentType), minimumValue, maximumValue);
            GaugeAttributes updatedGaugeAttributes = oldAttributes.WithMeasuringUnit(measuringUnit, gaugeValues);
            return updatedGaugeAttributes;
        }

        /// <summary>
        /// Nothing happens when an equal attributes value is already listed or when no gauge has
        /// the given type and index; otherwise the old entry is swapped out, the delegate is told
        /// and every value is pushed again.
        /// </summary>
        private void ReplaceVisibleAttribute(GaugeType attributeType, uint attributeIndex, GaugeAttributes newAttributes)
        {
            if (_visibleGauges.Contains(newAttributes))
                return;

            if (_visibleGauges.Find(attr => attr.Index == attributeIndex && attr.Type == attributeType) is GaugeAttributes oldAttributes)
            {
                _visibleGauges.Remove(oldAttributes);
                // Removing and re-adding moves the gauge to the end of the list, which does not
                // change its Type and Index.
                _visibleGauges.Add(newAttributes);
                // The delegate hears of the swap before values are pushed, so it already holds the
                // new attributes when values for them arrive.
                presenterDelegate?.GaugeAttributesWasUpdated(this, newAttributes, oldAttributes);

                // The nested push can call back into SetGaugeContentTypeDrivelineState, which
                // returns early because the changed state is already stored, so the recursion ends
                // there.
                DelegateDatabaseValues(null);  // To update the gauge to render state and value again, becuase that's lost with the update to the attributes.
            }
        }

        /// <summary>
        /// Large indexes map straight to positions, small ones are offset by two and square ones by
        /// five, matching the two large and three small positions read in
        /// CreateInitialGaugeAttributes; any other type throws ArgumentOutOfRangeException.
        /// </summary>
        private GaugePosition MapIndexToGaugePosition(uint index, GaugeType type)
        {
            switch (type)
            {
                case GaugeType.Large:
                    return (GaugePosition)index;
                case GaugeType.Small:
                    return (GaugePosition)(index + 2);
                case GaugeType.Square:
                    return (GaugePosition)(index + 5);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        // Sets the gauge content type state unless it is already set previously
        private void SetGaugeContentTypeDrivelineState(GaugeContentType contentType, double? value, double? value2)
        {
            // The Driveline singleton reduces the two readings to one state for the content type,
            // and the overload below stores it.
            var drivelineState = Singleton<Driveline>.Instance.GetDrivelineState(contentType, value, value2);
            SetGaugeContentTypeDrivelineState(contentType, drivelineState);
        }

        // Sets the gauge content type state unless it is already set previously
        private void SetGaugeContentTypeDrivelineState(GaugeContentType contentType, Driveline.DrivelineState drivelineState)
        {
            // Repeated readings that keep the same state therefore cause no attribute swap, no
            // delegate call and no extra full push.
            if (_gaugeContentTypeDrivelineStateDict.ContainsKey(contentType) && _gaugeContentTypeDrivelineStateDict[contentType] == drivelineState)
                return;

            // Stored before UpdateDrivelineState runs, because the push that follows a swap comes
            // back here and must find the new state to stop.
            _gaugeContentTypeDrivelineStateDict[contentType] = drivelineState;
            UpdateDrivelineState(contentType, drivelineState);
        }

        /// <summary>
        /// Spreads the labels evenly from minimum to maximum; for example 6 ticks over 0..100 gives
        /// a divisor of 5 and the labels 0, 20, 40, 60, 80 and 100.
        /// </summary>
        private string[] CalculatedGaugeValues(uint numberOfTicks, float minDisplayValue, float maxDisplayValue)
        {
            string[] ticks = new string[numberOfTicks];
            // With a single tick the divisor stays at 1 instead of 0, so the one label is the
            // minimum rather than the result of a division by zero.
            var clampedNumberOfTicks = Math.Max(1u, numberOfTicks - 1);
            var delta = maxDisplayValue - minDisplayValue;
            for (int i = 0; i < numberOfTicks; i++)
                ticks[i] = ((i / (float)clampedNumberOfTicks) * delta + minDisplayValue).ToString();

            return ticks;
        }

        /// <summary>
        /// Only RudderAngle's scale starts below zero; every other content starts at 0.
        /// </summary>
        private float GetMinimumDisplayValue(GaugeContentType contentType)
        {
            switch (contentType)
            {
                case GaugeContentType.CoolantTemperature:
                    return GetMinimumDisplayValueForCoolantTemperature(UserSettings.PreferenceOverallMeasurementSystem);
                case GaugeContentType.RudderAngle:
                    return -90;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Coolant readings stay in Celsius while the scale follows the user's unit, so under
        /// Imperial the bottom of the data range is the Celsius value of 0 °F; other contents use
        /// their display minimum, so RudderAngle's data range also starts at -90.
        /// </summary>
        private float GetMinimumDataValue(GaugeContentType contentType)
        {
            switch (contentType)
            {
                case GaugeContentType.CoolantTemperature:
                    return GetMinimumDataValueForCoolantTemperature(UserSettings.PreferenceOverallMeasurementSystem);
                default:
                    return GetMinimumDisplayValue(contentType);
            }
        }

        /// <summary>
        /// This is the raw reading that puts the needle at full scale; Speed, coolant and oil
        /// pressure depend on the unit preference because their top label differs per unit, while
        /// every other content reuses the display maximum.
        /// </summary>
        private float GetMaximumDataValue(GaugeContentType contentType)
        {
            switch (contentType)
            {
                case GaugeContentType.EngineSpeed:
                    return 6000;
                case GaugeContentType.Speed:
                    return GetMaximumDataValueForBoatSpeed(UserSettings.PreferenceSpeedMeasurementSystem);
                case GaugeContentType.CoolantTemperature:
                    return GetMaximumDataValueForCoolantTemperature(UserSettings.PreferenceOverallMeasurementSystem);
                case GaugeContentType.OilPressure:
                    return GetMaximumDataValueForOilPressure(UserSettings.PreferenceOverallMeasurementSystem);
                case GaugeContentType.Fuel:
                    return UnitsRepresentation.GetMaximumDisplayValue(contentType);
                default:
                    return UnitsRepresentation.GetMaximumDisplayValue(contentType);
            }
        }

        /// <summary>
        /// With Metric, 250 kPa gives a needle position of 250 / 1000 = 0.25; under Imperial the
        /// same reading gives about 0.24.
        /// </summary>
        private float GetMaximumDataValueForOilPressure(UserSettings.OverallMeasurementSystem measuringUnit)
        {
            switch (measuringUnit)
            {
                case UserSettings.OverallMeasurementSystem.Metric:
                    return 1000;  // 10 bars = 1 Mpa = 1000 kPa
                case UserSettings.OverallMeasurementSystem.Imperial:
                    return 1034.2136f;  // 150 PSI = 1034.2136 kPa
                default:
                    return 1000;
            }
        }
        /// <summary>
        /// Under Imperial, 60 °C gives a needle position of (60 + 17.7778) / (121.11 + 17.7778),
        /// about 0.56.
        /// </summary>
        private float GetMinimumDataValueForCoolantTemperature(UserSettings.OverallMeasurementSystem measuringUnit)
        {
            switch (measuringUnit)
            {
                case UserSettings.OverallMeasurementSystem.Metric:
                    return 0;
                case UserSettings.OverallMeasurementSystem.Imperial:
                    return -17.7778f;  // 0 F = -17.7778 C
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Metric uses 100 °C as the top, so 60 °C lands at 0.6.
        /// </summary>
        private float GetMaximumDataValueForCoolantTemperature(UserSettings.OverallMeasurementSystem measuringUnit)
        {
            switch (measuringUnit)
            {
                case UserSettings.OverallMeasurementSystem.Metric:
                    return 100;
                case UserSettings.OverallMeasurementSystem.Imperial:
                    return 121.11f;  // 250 F = 121.11 C
                default:
                    return 100;
            }
        }

        /// <summary>
        /// Speed arrives in m/s, so with km/h a speed of 10 m/s gives a needle position of 10 /
        /// 33.333332, about 0.3.
        /// </summary>
        private float GetMaximumDataValueForBoatSpeed(UserSettings.SpeedMeasurementSystem speedUnit)
        {
            switch (speedUnit)
            {
                case UserSettings.SpeedMeasurementSystem.kmh:
                    return 33.333332f;  // 120 km/h= 33.33333 m/s
                case UserSettings.SpeedMeasurementSystem.mph:
                    return 26.8224f;  // 60 mph = 26.8224 m/s
                case UserSettings.SpeedMeasurementSystem.knots:
                    return 30.866667f; // 60 knots = 30.866667 m/s
                default:
                    return 0;
            }
        }

        private float GetMinimumDisplayValueForCoolantTemperature(UserSettings.OverallMeasurementSystem measuringUnit)  // This can be removed, as it is always 0.
        {
            switch (measuringUnit)
            {
                case UserSettings.OverallMeasurementSystem.Metric:
                    return 0;
                case UserSettings.OverallMeasurementSystem.Imperial:  // A scale that starts at 32 °F can not be evenly distributed, (32°F not in delta 20, etc). So do not subtract from the display value.
                    return 0;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Text uses the converted display value when one exists, and falls back to the raw data
        /// value otherwise.
        /// </summary>
        private static string GetDisplayValue(float? currentDataValue, float? currentDisplayValue, GaugeContentType? contentType)
        {
            if (!currentDisplayValue.HasValue)
                currentDisplayValue = currentDataValue;

            return UnitsRepresentation.GetDisplayValue(currentDisplayValue, contentType);
        }

        /// <summary>
        /// A missing reading gives a GaugeValue with all three parts null; otherwise the reading is
        /// scaled into the data range and clamped to 0..1, and the text comes from the display
        /// value or the raw reading.
        /// </summary>
        private GaugeValueUpdate.GaugeValue? CreateGaugeValue(float? currentDataValue, float minimumDataValue, float maximumDataValue, float? currentDisplayValue, GaugeContentType? contentType = null)
        {
            if (!currentDataValue.HasValue)
                return new GaugeValueUpdate.GaugeValue(null, null, null);

            if (contentType == GaugeContentType.RudderAngle)
                currentDataValue = currentDataValue * 2; // Compensate for raw angle being between -45° and 45°, but displayed as -90 to 90

            float dataValueDelta = maximumDataValue - minimumDataValue;
            float currentRelativeValue = currentDataValue.Value - minimumDataValue;
            // For example oil pressure under Metric at 250 kPa gives 250 / 1000 = 0.25.
            float computedRelativeValue = currentRelativeValue / dataValueDelta;
            // Out-of-range readings pin the needle: 1200 kPa under Metric gives 1.2, clamped to 1,
            // and a reading below the minimum gives 0.
            float clampedComputedRelativeValue = Math.Max(0, Math.Min(1, computedRelativeValue));

            if (contentType == GaugeContentType.RudderAngle)
                currentDataValue = currentDataValue / 2;  // Return it to it's original value, for displaying purposes.
            // The returned data value and the text both carry the reading as received, since the
            // rudder doubling above is undone before this line.
            var displayText = GetDisplayValue(currentDataValue, currentDisplayValue, contentType);
            var result = new GaugeValueUpdate.GaugeValue(currentDataValue, clampedComputedRelativeValue, displayText);
            return result;
        }

        /// <summary>
        /// Several gauges can show the same content, so every match is returned; an empty list
        /// makes the per-content methods send nothing.
        /// </summary>
        private List<GaugeAttributes> GetVisibleGaugeAttributes(GaugeContentType contentType)
        {
            var result = new List<GaugeAttributes>();
            foreach (var attribute in _visibleGauges)
            {
                if (attribute.ContentType == contentType)
                {
                    result.Add(attribute);
                }
            }

            return result;
        }

        /// <summary>
        /// Any unknown gauge type gets an empty list, so its picker offers no choices.
        /// </summary>
        private List<GaugeContentType> ContentTypeAvailableForGaugeType(GaugeType type)
        {
            switch (type)
            {
                case GaugeType.Large:
                    return _contentTypeAvailableForLargeGaugeType;
                case GaugeType.Small:
                    return _contentTypeAvailableForSmallGaugeType;
                case GaugeType.Square:
                    return _contentTypeAvailableForSquareGaugeType;
                default:
                    return new List<GaugeContentType>();
            }
        }

        /// <summary>
        /// A null list means every group is refreshed; otherwise a group is refreshed only when one
        /// of its signals is in the list. Each group reads both sides' current values from the
        /// database rather than from the list, so a change on one side also resends the other
        /// side's value.
        /// </summary>
        private void DelegateDatabaseValues(List<Signal> updatedSignals)
        {
            if (updatedSignals == null || updatedSignals.Contains(Singleton<SignalDatabase>.Instance.RudderAngleAbsCombined))
            {
                double? rudderAngleVessel = Singleton<SignalDatabase>.Instance.RudderAngleAbsCombined.SignalValue;
                RudderAngleWasUpdated(rudderAngleVessel);
            }
            if (updatedSignals == null || (updatedSignals.Contains(Singleton<SignalDatabase>.Instance.EngineSpeedPort) || updatedSignals.Contains(Singleton<SignalDatabase>.Instance.EngineSpeedStarboard)))
            {
                double? engineSpeedPort = Singleton<SignalDatabase>.Instance.EngineSpeedPort.SignalValue;
                double? engineSpeedStarboard = Singleton<SignalDatabase>.Instance.EngineSpeedStarboard.SignalValue;
                EngineSpeedWasUpdated(engineSpeedPort, engineSpeedStarboard);
            }
            if (updatedSignals == null || (updatedSignals.Contains(Singleton<SignalDatabase>.Instance.FuelLevelPort) || updatedSignals.Contains(Singleton<SignalDatabase>.Instance.FuelLevelStarboard)))
            {
                double? fuelLevelPort = Singleton<SignalDatabase>.Instance.FuelLevelPort.SignalValue;
                double? fuelLevelStarboard = Singleton<SignalDatabase>.Instance.FuelLevelStarboard.SignalValue;
                FuelLevelWasUpdated(fuelLevelPort, fuelLevelStarboard);
            }
            if (updatedSignals == null || (updatedSignals.Contains(Singleton<SignalDatabase>.Instance.EngineOilPressurePort) || updatedSignals.Contains(Singleton<SignalDatabase>.Instance.EngineOilPressureStarboard)))
            {
                double? oilPressurePortInKpa = Singleton<SignalDatabase>.Instance.EngineOilPressurePort.SignalValue;
                double? oilPressureStarboardInKpa = Singleton<SignalDatabase>.Instance.EngineOilPressureStarboard.SignalValue;
                OilPressureWasUpdated(oilPressurePortInKpa, oilPressureStarboardInKpa);
            }
            if (updatedSignals == null || (updatedSignals.Contains(Singleton<SignalDatabase>.Instance.EngineCoolantTemperaturePort) || updatedSignals.Contains(Singleton<SignalDatabase>.Instance.EngineCoolantTemperatureStarboard)))
            {
                double? coolantTemperaturePortInCelsius = Singleton<SignalDatabase>.Instance.EngineCoolantTemperaturePort.SignalValue;
                double? coolantTemperatureStarboardInCelsius = Singleton<SignalDatabase>.Instance.EngineCoolantTemperatureStarboard.SignalValue;
                EngineCoolantTemperatureWasUpdated(coolantTemperaturePortInCelsius, coolantTemperatureStarboardInCelsius);
            }
            if (updatedSignals == null || (updatedSignals.Contains(Singleton<SignalDatabase>.Instance.PowerTrimAnglePort) || updatedSignals.Contains(Singleton<SignalDatabase>.Instance.PowerTrimAngleStarboard)))
            {
                double? powerTrimPort = Singleton<SignalDatabase>.Instance.PowerTrimAnglePort.SignalValue;
                double? powerTrimStarboard = Singleton<SignalDatabase>.Instance.PowerTrimAngleStarboard.SignalValue;
                PowerTrimWasUpdated(powerTrimPort, powerTrimStarboard);
            }
            if (updatedSignals == null || (updatedSignals.Contains(Singleton<SignalDatabase>.Instance.PowerTrimRelPort) || updatedSignals.Contains(Singleton<SignalDatabase>.Instance.PowerTrimRelStarboard)))
            {
                double? powerTrimRelPort = Singleton<SignalDatabase>.Instance.PowerTrimRelPort.SignalValue;
                double? powerTrimRelStarboard = Singleton<SignalDatabase>.Instance.PowerTrimRelStarboard.SignalValue;
                PowerTrimRelativeWasUpdated(powerTrimRelPort, powerTrimRelStarboard);
            }
            if (updatedSignals == null || (updatedSignals.Contains(Singleton<SignalDatabase>.Instance.BatteryVoltagePort) || updatedSignals.Contains(Singleton<SignalDatabase>.Instance.BatteryVoltageStarboard)))
            {
                double? batteryVoltageLevelPort = Singleton<SignalDatabase>.Instance.BatteryVoltagePort.SignalValue;
                double? batteryVoltageLevelStarboard = Singleton<SignalDatabase>.Instance.BatteryVoltageStarboard.SignalValue;
                BatteryVoltageLevelWasUpdated(batteryVoltageLevelPort, batteryVoltageLevelStarboard);
            }
            if (updatedSignals == null || updatedSignals.Contains(Singleton<SignalDatabase>.Instance.CurrentDepthVessel))
            {
                var depthInMetres = Singleton<SignalDatabase>.Instance.CurrentDepthVessel.SignalValue;
                DepthWasUpdated(depthInMetres);
            }
            if (updatedSignals == null || updatedSignals.Contains(Singleton<SignalDatabase>.Instance.BoatSpeedVessel))
            {
                // The value sent comes from SignalAbstractionsNative, although the branch is
                // chosen by the BoatSpeedVessel signal.
                var boatSpeed = Singleton<SignalAbstractionsNative>.Instance.BoatSpeedVesselSignalValue;
                BoatSpeedWasUpdated(boatSpeed);
            }
        }

        // Converts from the Signal Values to user-readable values
        public static string GetDisplayValue(GaugeContentType contentType, double? value)
        {
            var displayValue = (float?)CurrentDisplayValue(contentType, value);
            return GetDisplayValue((float?)value, displayValue, contentType);
        }

        /// <summary>
        /// Only Speed, CoolantTemperature, OilPressure and Depth are converted; any other content,
        /// or a null one, yields null, which GetDisplayValue treats as a request to use the raw
        /// value. Depth follows its own depth-unit preference rather than the overall system.
        /// </summary>
        private static double? CurrentDisplayValue(GaugeContentType? contentType, double? value)
        {
            double? result = null;
            if (contentType.HasValue)
                switch (contentType.Value)
                {
                    case GaugeContentType.Speed:
                        result = UnitsRepresentation.GetConvertedSpeed(value, UserSettings.PreferenceSpeedMeasurementSystem);
                        break;
                    case GaugeContentType.CoolantTemperature:
                        result = UnitsRepresentation.GetConvertedTemperature(value, UserSettings.PreferenceOverallMeasurementSystem);
                        break;
                    case GaugeContentType.OilPressure:
                        result = UnitsRepresentation.GetConvertedPressure(value, UserSettings.PreferenceOverallMeasurementSystem);
                        break;
                    case GaugeContentType.Depth:
                        result = UnitsRepresentation.GetConvertedDistance(value, UserSettings.PreferenceDepthUnit);
                        break;
                }

            return result;
        }

        /// <summary>
        /// Boat speed is a single vessel-wide value, so it goes in the third slot of
        /// GaugeValueUpdate with both side slots null; no driveline state is set for it.
        /// </summary>
        private void BoatSpeedWasUpdated(double? boatSpeed)
        {
            var contentType = GaugeContentType.Speed;
            var attributes = GetVisibleGaugeAttributes(contentType);
            if (attributes.Count > 0)
            {
                var displayValue = (float?)CurrentDisplayValue(contentType, boatSpeed);
                var minimum = GetMinimumDataValue(contentType);
                var maximum = GetMaximumDataValue(contentType);
                var gauge = CreateGaugeValue((float?)boatSpeed, minimum, maximum, displayValue, contentType);
                var gaugeUpdate = new GaugeValueUpdate(null, null, gauge);
                presenterDelegate?.GaugeValueWasUpdated(this, attributes.ToArray(), gaugeUpdate);
            }
        }

        /// <summary>
        /// The driveline state is set before the visible gauges are fetched, because setting it may
        /// swap their attributes and the array sent must hold the current ones; the other two-sided
        /// methods keep this order too.
        /// </summary>
        private void EngineCoolantTemperatureWasUpdated(double? coolantTemperaturePortInCelsius, double? coolantTemperatureStarboardInCelsius)
        {
            var contentType = GaugeContentType.CoolantTemperature;
            var displayValuePort = (float?)CurrentDisplayValue(contentType, coolantTemperaturePortInCelsius);
            var displayValueStarboard = (float?)CurrentDisplayValue(contentType, coolantTemperatureStarboardInCelsius);
            SetGaugeContentTypeDrivelineState(contentType, coolantTemperaturePortInCelsius, coolantTemperatureStarboardInCelsius);
            var attributes = GetVisibleGaugeAttributes(contentType);
            if (attributes.Count > 0)
            {
                var minimum = GetMinimumDataValue(contentType);
                var maximum = GetMaximumDataValue(contentType);
                var portValue = CreateGaugeValue((float?)coolantTemperaturePortInCelsius, minimum, maximum, displayValuePort, contentType);
                var starboardValue = CreateGaugeValue((float?)coolantTemperatureStarboardInCelsius, minimum, maximum, displayValueStarboard, contentType);
                var gaugeUpdate = new GaugeValueUpdate(portValue, starboardValue, null);
                presenterDelegate?.GaugeValueWasUpdated(this, attributes.ToArray(), gaugeUpdate);
            }
        }

        /// <summary>
        /// No display value is passed, so the text shows the raw reading for each side.
        /// </summary>
        private void EngineSpeedWasUpdated(double? engineSpeedPort, double? engineSpeedStarboard)
        {
            var contentType = GaugeContentType.EngineSpeed;
            SetGaugeContentTypeDrivelineState(contentType, engineSpeedPort, engineSpeedStarboard);
            var attributes = GetVisibleGaugeAttributes(contentType);
            if (attributes.Count > 0)
            {
                var minimum = GetMinimumDataValue(contentType);
                var maximum = GetMaximumDataValue(contentType);
                var portValue = CreateGaugeValue((float?)engineSpeedPort, minimum, maximum, null, contentType);
                var starboardValue = CreateGaugeValue((float?)engineSpeedStarboard, minimum, maximum, null, contentType);
                var gaugeUpdate = new GaugeValueUpdate(portValue, starboardValue, null);
                presenterDelegate?.GaugeValueWasUpdated(this, attributes.ToArray(), gaugeUpdate);
            }
        }

        /// <summary>
        /// Oil pressure arrives in kPa and is converted for the text per side, while the needle
        /// position is computed on the raw kPa against GetMaximumDataValueForOilPressure.
        /// </summary>
        private void OilPressureWasUpdated(double? oilPressurePortInKpa, double? oilPressureStarboardInKpa)
        {
            var contentType = GaugeContentType.OilPressure;
            var displayValuePort = (float?)CurrentDisplayValue(contentType, oilPressurePortInKpa);
            var displayValueStarboard = (float?)CurrentDisplayValue(contentType, oilPressureStarboardInKpa);
            SetGaugeContentTypeDrivelineState(contentType, oilPressurePortInKpa, oilPressureStarboardInKpa);
            var attributes = GetVisibleGaugeAttributes(contentType);
            if (attributes.Count > 0)
            {
                var minimum = GetMinimumDataValue(contentType);
                var maximum = GetMaximumDataValue(contentType);
                var portValue = CreateGaugeValue((float?)oilPressurePortInKpa, minimum, maximum, displayValuePort, contentType);
                var starboardValue = CreateGaugeValue((float?)oilPressureStarboardInKpa, minimum, maximum, displayValueStarboard, contentType);
                var gaugeUpdate = new GaugeValueUpdate(portValue, starboardValue, null);
                presenterDelegate?.GaugeValueWasUpdated(this, attributes.ToArray(), gaugeUpdate);
            }
        }

        /// <summary>
        /// Like engine speed, the text shows the raw reading and the state is set before the gauges
        /// are fetched.
        /// </summary>
        private void BatteryVoltageLevelWasUpdated(double? batteryVoltageLevelPort, double? batteryVoltageLevelStarboard)
        {
            const GaugeContentType contentType = GaugeContentType.Voltage;
            SetGaugeContentTypeDrivelineState(contentType, batteryVoltageLevelPort, batteryVoltageLevelStarboard);
            var attributes = GetVisibleGaugeAttributes(contentType);
            if (attributes.Count > 0)
            {
                var minimum = GetMinimumDataValue(contentType);
                var maximum = GetMaximumDataValue(contentType);
                var portValue = CreateGaugeValue((float?)batteryVoltageLevelPort, minimum, maximum, null, contentType);
                var starboardValue = CreateGaugeValue((float?)batteryVoltageLevelStarboard, minimum, maximum, null, contentType);
                var gaugeUpdate = new GaugeValueUpdate(portValue, starboardValue, null);
                presenterDelegate?.GaugeValueWasUpdated(this, attributes.ToArray(), gaugeUpdate);
            }
        }

        /// <summary>
        /// No driveline state is set for the rudder; its single value goes in the third slot, and
        /// CreateGaugeValue doubles it for scaling against the -90 minimum.
        /// </summary>
        private void RudderAngleWasUpdated(double? rudderAngleVessel)
        {
            const GaugeContentType contentType = GaugeContentType.RudderAngle;
            var attributes = GetVisibleGaugeAttributes(GaugeContentType.RudderAngle);
            if (attributes.Count > 0)
            {
                var minimum = GetMinimumDataValue(GaugeContentType.RudderAngle);
                var maximum = GetMaximumDataValue(GaugeContentType.RudderAngle);
                var value = CreateGaugeValue((float?)rudderAngleVessel, minimum, maximum, null, contentType);
                var gaugeUpdate = new GaugeValueUpdate(null, null, value);
                presenterDelegate?.GaugeValueWasUpdated(this, attributes.ToArray(), gaugeUpdate);
            }
        }

        /// <summary>
        /// No content type is passed to CreateGaugeValue, so the text is formatted with a null
        /// content type.
        /// </summary>
        private void FuelLevelWasUpdated(double? fuelLevelPort, double? fuelLevelStarboard)
        {
            const GaugeContentType contentType = GaugeContentType.Fuel;
            SetGaugeContentTypeDrivelineState(contentType, fuelLevelPort, fuelLevelStarboard);
            var attributes = GetVisibleGaugeAttributes(contentType);
            if (attributes.Count > 0)
            {
                var minimum = GetMinimumDataValue(contentType);
                var maximum = GetMaximumDataValue(contentType);
                var portValue = CreateGaugeValue((float?)fuelLevelPort, minimum, maximum, null);
                var starboardValue = CreateGaugeValue((float?)fuelLevelStarboard, minimum, maximum, null);
                var gaugeUpdate = new GaugeValueUpdate(portValue, starboardValue, null);
                presenterDelegate?.GaugeValueWasUpdated(this, attributes.ToArray(), gaugeUpdate);
            }
        }

        /// <summary>
        /// The converted depth, not the raw metres, is passed as the data value, so both the needle
        /// position and the text use the depth-unit value against the Depth data range.
        /// </summary>
        private void DepthWasUpdated(double? depthInMetres)
        {
            const GaugeContentType contentType = GaugeContentType.Depth;
            var displayValue = (float?)CurrentDisplayValue(contentType, depthInMetres);
            var attributes = GetVisibleGaugeAttributes(contentType);
            if (attributes.Count > 0)
            {
                var minimum = GetMinimumDataValue(contentType);
                var maximum = GetMaximumDataValue(contentType);
                var gauge = CreateGaugeValue(displayValue, minimum, maximum, null, contentType);
                var gaugeUpdate = new GaugeValueUpdate(null, null, gauge);
                presenterDelegate?.GaugeValueWasUpdated(this, attributes.ToArray(), gaugeUpdate);
            }
        }

        /// <summary>
        /// As with fuel, no content type is passed, so the text is formatted with a null content
        /// type.
        /// </summary>
        private void PowerTrimWasUpdated(double? powerTrimPort, double? powerTrimStarboard)
        {
            const GaugeContentType contentType = GaugeContentType.PowerTrim;
            SetGaugeContentTypeDrivelineState(contentType, powerTrimPort, powerTrimStarboard);

            var attributes = GetVisibleGaugeAttributes(contentType);
            if (attributes.Count > 0)
            {
                var minimum = GetMinimumDataValue(contentType);
                var maximum = GetMaximumDataValue(contentType);
                var portValue = CreateGaugeValue((float?)powerTrimPort, minimum, maximum, null);
                var starboardValue = CreateGaugeValue((float?)powerTrimStarboard, minimum, maximum, null);
                var gaugeUpdate = new GaugeValueUpdate(portValue, starboardValue, null);
                presenterDelegate?.GaugeValueWasUpdated(this, attributes.ToArray(), gaugeUpdate);
            }
        }

        /// <summary>
        /// Same flow as PowerTrimWasUpdated, for the relative trim signals and their own content
        /// type.
        /// </summary>
        private void PowerTrimRelativeWasUpdated(double? powerTrimRelPort, double? powerTrimRelStarboard)
        {
            const GaugeContentType contentType = GaugeContentType.PowerTrimRelative;
            SetGaugeContentTypeDrivelineState(contentType, powerTrimRelPort, powerTrimRelStarboard);

            var attributes = GetVisibleGaugeAttributes(contentType);
            if (attributes.Count > 0)
            {
                var minimum = GetMinimumDataValue(contentType);
                var maximum = GetMaximumDataValue(contentType);
                var portValue = CreateGaugeValue((float?)powerTrimRelPort, minimum, maximum, null);
                var starboardValue = CreateGaugeValue((float?)powerTrimRelStarboard, minimum, maximum, null);
                var gaugeUpdate = new GaugeValueUpdate(portValue, starboardValue, null);
                presenterDelegate?.GaugeValueWasUpdated(this, attributes.ToArray(), gaugeUpdate);
            }
        }
        #endregion
    }
}
