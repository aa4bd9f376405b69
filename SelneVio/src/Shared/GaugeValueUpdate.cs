/*
 * Holds one update of a gauge's readings for the port, starboard and vessel positions as a
 * read-only value. Any position can be null when it has no reading. Each reading keeps a raw
 * number, a value number and a display string, all set only through the constructor.
 */
namespace SelneVio.Shared
{
    public struct GaugeValueUpdate
    {
        private GaugeValue? _port;
        private GaugeValue? _starboard;
        private GaugeValue? _vessel;

        public GaugeValue? Port => _port;

        public GaugeValue? Starboard => _starboard;

        public GaugeValue? Vessel => _vessel;

        public GaugeValueUpdate(GaugeValue? port, GaugeValue? starboard, GaugeValue? vessel)
        {
            _port = port;
            _starboard = starboard;
            _vessel = vessel;
        }

        /// <summary>
        /// In a default GaugeValue all three members are null, and any of them may be null on its
        /// own.
        /// </summary>
        public struct GaugeValue
        {
            private float? _rawValue;
            private float? _value;
            private string _stringValue;

            public float? RawValue => _rawValue;

            public float? Value => _value;

            public string StringValue => _stringValue;

            public GaugeValue(float? rawValue, float? value, string stringValue)
            {
                _rawValue = rawValue;
                _value = value;
                _stringValue = stringValue;
            }
        }
    }
}
