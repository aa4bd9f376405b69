/*
 * Keeps a map from each gauge type to the list slots showing it, and builds the initial rows from
 * the per-slot types saved in settings. Values come from paired port and starboard signals in
 * SignalDatabase. On each BLE update, only the types whose signals changed are reformatted and
 * sent to every slot of that type. OnStart and OnStop subscribe and unsubscribe as a pair. A
 * unit-system change resends every slot's unit and then every value. _indexLock guards the map
 * between slot reassignment and value delivery.
 */
using System;
using System.Collections.Generic;
using SelneVio.Platform.Helpers;
using SelneVio.Shared;
using SelneVio.Shared.Settings;
using SelneVio.Shared.Units;

namespace SelneVio.Android.GaugeListTrip
{
    class GaugeListTripPresenter : IPresenter
    {
        IView view;
        /// <summary>
        /// Each slot index sits in exactly one type's list, a rule kept by SetGaugeType's removal
        /// step; one type may occupy several slots.
        /// </summary>
        private Dictionary<TripComputerContentType, List<int>> _indexForType = new Dictionary<TripComputerContentType, List<int>>();
        private readonly object _indexLock = new object();

        public GaugeListTripPresenter(IView view)
        {
            this.view = view;

            var items = new List<TripItem>();

            // One row is created per enum member, so the row count equals the number of
            // TripComputerContentType values; the loop variable is not used, only the counter.
            var count = 0;
            foreach (TripComputerContentType type in (TripComputerContentType[]) Enum.GetValues(typeof(TripComputerContentType)))
            {
                var enumVal = UserSettings.GetCompactTripComputerContentTypeForPosition(count);

                // When settings repeat a type, its key collects several slots.
                if (_indexForType.ContainsKey(enumVal))
                {
                    _indexForType[enumVal].Add(count);
                }
                else
                {
                    _indexForType.Add(enumVal, new List<int>() { count });
                }

                var item = new TripItem(enumVal);
                items.Add(item);
                count++;
            }

            view.AddTripItemList(items);
        }

        public void OnStart()
        {
            Singleton<BLECommunication>.Instance.SignalsWereUpdated += SignalsUpdated;
            UserSettings.PreferenceDistanceMeasurementSystemChanged += DistanceUnitChanged;
            UserSettings.PreferenceOverallMeasurementSystemChanged += OverallUnitChanged;
            // Sends every unit and, through SignalsUpdated(null, null), every value.
            DistanceUnitChanged(null, null);
        }

        public void OnStop()
        {
            Singleton<BLECommunication>.Instance.SignalsWereUpdated -= SignalsUpdated;
            UserSettings.PreferenceDistanceMeasurementSystemChanged -= DistanceUnitChanged;
            UserSettings.PreferenceOverallMeasurementSystemChanged -= OverallUnitChanged;
        }

        public void SetGaugeType(int listPosition, TripComputerContentType type)
        {
            lock (_indexLock)
            {
                // Only the lists change, not the dictionary, so enumerating Keys while removing is
                // allowed.
                foreach (var key in _indexForType.Keys)
                {
                    if (_indexForType[key].Contains(listPosition))
                    {
                        _indexForType[key].Remove(listPosition);
                    }
                }

                if (_indexForType.ContainsKey(type))
                {
                    _indexForType[type].Add(listPosition);
                }
                else
                {
                    _indexForType.Add(type, new List<int>() { listPosition });
                }
            }

            // Persist first, then update the row's type and unit, then refresh everything so the
            // slot shows its new type's value. Example: slot 2 goes from FuelUsed to FuelRate; it
            // leaves FuelUsed's list, joins FuelRate's list, and the full refresh writes the
            // FuelRate value into slot 2.
            UserSettings.SetCompactTripComputerContentTypeForPosition(type, listPosition);
            view.SetGaugeType(listPosition, type);
            // The slot's unit follows its new type.
            view.SetUnit(listPosition, UnitsRepresentation.GetTripComputerUnitFor(type));
            SignalsUpdated(null, null);
        }

        void SignalsUpdated(object sender, SignalUpdatedEventArgs e)
        {
            // Null args mean refresh every type below.
            var signals = e?.UpdatedSignals;

            // Each block pairs a port signal with a starboard signal; a change to either reformats
            // that type from both current values.
            if (signals == null || e.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.FuelEconomyPort) ||
                e.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.FuelEconomyStarboard))
            {
                DelegateValue(TripComputerContentType.FuelEconomy,
                    (float?)Singleton<SignalDatabase>.Instance.FuelEconomyPort.SignalValue,
                    (float?)Singleton<SignalDatabase>.Instance.FuelEconomyStarboard.SignalValue);
            }

            if (signals == null ||
                e.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.AverageFuelEconomyPort) ||
                e.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.AverageFuelEconomyStarboard))
            {
                DelegateValue(TripComputerContentType.AverageFuelEconomy,
                    (float?)Singleton<SignalDatabase>.Instance.AverageFuelEconomyPort.SignalValue,
                    (float?)Singleton<SignalDatabase>.Instance.AverageFuelEconomyStarboard.SignalValue);
            }

            if (signals == null ||
                e.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.DistanceToEmptyPort) ||
                e.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.DistanceToEmptyStarboard))
            {
                DelegateValue(TripComputerContentType.DistanceToEmpty,
                    (float?)Singleton<SignalDatabase>.Instance.DistanceToEmptyPort.SignalValue,
                    (float?)Singleton<SignalDatabase>.Instance.DistanceToEmptyStarboard.SignalValue);
            }

            if (signals == null ||
                e.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.TimeToEmptyFuelPort) ||
                e.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.TimeToEmptyFuelStarboard))
            {
                DelegateValue(TripComputerContentType.TimeToEmpty,
                    (float?)Singleton<SignalDatabase>.Instance.TimeToEmptyFuelPort.SignalValue,
                    (float?)Singleton<SignalDatabase>.Instance.TimeToEmptyFuelStarboard.SignalValue);
            }

            if (signals == null ||
                e.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.TripDistancePort) ||
                e.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.TripDistanceStarboard))
            {
                DelegateValue(TripComputerContentType.TripDistance,
                    (float?)Singleton<SignalDatabase>.Instance.TripDistancePort.SignalValue,
                    (float?)Singleton<SignalDatabase>.Instance.TripDistanceStarboard.SignalValue);
            }

            if (signals == null ||
                e.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.FuelUsedPort) ||
                e.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.FuelUsedStarboard))
            {
                DelegateValue(TripComputerContentType.FuelUsed,
                    (float?)Singleton<SignalDatabase>.Instance.FuelUsedPort.SignalValue,
                    (float?)Singleton<SignalDatabase>.Instance.FuelUsedStarboard.SignalValue);
            }

            if (signals == null ||
                e.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.FuelRatePort) ||
                e.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.FuelRateStarboard))
            {
                DelegateValue(TripComputerContentType.FuelRate,
                    (float?)Singleton<SignalDatabase>.Instance.FuelRatePort.SignalValue,
                    (float?)Singleton<SignalDatabase>.Instance.FuelRateStarboard.SignalValue);
            }

            if (signals == null ||
                e.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.AverageFuelRatePort) ||
                e.UpdatedSignals.Contains(Singleton<SignalDatabase>.Instance.AverageFuelRateStarboard))
            {
                DelegateValue(TripComputerContentType.AverageFuelRate,
                    (float?)Singleton<SignalDatabase>.Instance.AverageFuelRatePort.SignalValue,
                    (float?)Singleton<SignalDatabase>.Instance.AverageFuelRateStarboard.SignalValue);
            }
        }

        private void DelegateValue(TripComputerContentType type, float? portVal, float? starboardVal)
        {
            // Both sides are combined into one display string, which every slot of the type
            // receives.
            var valueString = UnitsRepresentation.GetTripComputerValueFor(type, portVal, starboardVal);
            int[] positions;
            lock (_indexLock)
            {
                if (!_indexForType.ContainsKey(type)) return;
                // Positions are copied under the lock and the view is called outside it, so a
                // concurrent SetGaugeType cannot change the list mid-iteration and view calls
                // never hold the lock.
                positions = _indexForType[type].ToArray();
            }
            foreach (var position in positions)
            {
                view.SetTextValue(position, valueString);
            }
        }

        /// <summary>
        /// Formatted values depend on the unit system too, so units are resent for every slot and
        /// all values are refreshed.
        /// </summary>
        private void DistanceUnitChanged(object sender, EventArgs args)
        {
            foreach (var type in _indexForType.Keys)
            {
                var unit = UnitsRepresentation.GetTripComputerUnitFor(type);

                foreach (var position in _indexForType[type])
                {
                    view.SetUnit(position, unit);
                }
            }

            SignalsUpdated(null,null);
        }

        /// <summary>
        /// Same work as for a distance-system change, triggered by the overall measurement system.
        /// </summary>
        private void OverallUnitChanged(object sender, EventArgs args)
        {
            foreach (var type in _indexForType.Keys)
            {
                var unit = UnitsRepresentation.GetTripComputerUnitFor(type);

                foreach (var position in _indexForType[type])
                {
                    view.SetUnit(position, unit);
                }
            }

            SignalsUpdated(null, null);
        }
    }
}
