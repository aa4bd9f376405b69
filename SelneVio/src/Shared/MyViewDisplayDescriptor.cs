/*
 * Describes a view's layout as counts of large gauges, small gauges and squares, fixed when the
 * value is built.
 */
namespace SelneVio.Shared
{
    public struct MyViewDisplayDescriptor
    {
        private uint _numberOfLargeGauges;
        private uint _numberOfSmallGauges;
        private uint _numberOfSquares;

        public uint NumberOfLargeGauges => _numberOfLargeGauges;

        public uint NumberOfSmallGauges => _numberOfSmallGauges;

        public uint NumberOfSquares => _numberOfSquares;

        public MyViewDisplayDescriptor(uint numberOfLargeGauges, uint numberOfSmallGauges, uint numberOfSquares)
        {
            _numberOfLargeGauges = numberOfLargeGauges;
            _numberOfSmallGauges = numberOfSmallGauges;
            _numberOfSquares = numberOfSquares;
        }

        /// <summary>
        /// Large and small gauges both count as circular; for example, 2 large and 4 small give 6.
        /// </summary>
        public uint NumberOfCircularGauges => _numberOfSmallGauges + _numberOfLargeGauges;
    }
}
