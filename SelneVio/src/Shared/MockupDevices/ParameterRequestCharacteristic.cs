/*
 * Simulates a write-only request characteristic. Each written request is handed straight to the
 * paired response characteristic, which stores it and raises its own update.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SelneVio.Shared.MockupDevices
{
    public class ParameterRequestCharacteristic : MockupBLECharacteristic
    {
        private ParameterResponseCharacteristic responseCharacteristic = null;
        public ParameterRequestCharacteristic(ParameterResponseCharacteristic responseCharacteristic) : base()
        {
            Uuid = "fb3d6500-605e-408c-95d9-3cfdad60d82f";
            this.responseCharacteristic = responseCharacteristic;
        }

        public override Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default)
        {
            // Blocks the calling thread for 10 ms before the write is handled, instead of
            // awaiting.
            Task.Delay(10).Wait();
            // With no paired response characteristic the write is still reported as successful,
            // but nothing happens.
            if (responseCharacteristic != null)
            {
                responseCharacteristic.UpdateBasedOnRequest(data);
            }
            // The result is always true, whatever the request contains.
            return Task.FromResult<bool>(true);
        }
    }
}
