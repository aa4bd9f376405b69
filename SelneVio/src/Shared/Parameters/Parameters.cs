/*
 * Parameter family codes are explicit and jump from EVC_SB at 2 to OfflineFaultCodes at 15, while
 * the transmission types end with Unknown.
 */
namespace SelneVio.Shared.Parameters
{
    public enum ParameterFamily
    {
        Internal = 0,
        EVC_PT = 1,
        EVC_SB = 2,
        OfflineFaultCodes = 15
    }


    public enum TransmissionTypes
    {
        Bobtail,
        SolenoidConnected,
        ShiftActuatorConnected,
		MGX,
		Unknown
    }

  
}
