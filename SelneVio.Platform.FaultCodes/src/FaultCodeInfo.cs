using SQLite;

namespace SelneVio.Platform.FaultCodes
{
    /// <summary>
    /// Container for fault codes additional information. 
    /// </summary>
    public class FaultCodeInfo
    {
        /// <summary>
        /// Primary key of the SQLite table.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        /// <summary>
        /// The format used to deliver the fault code.
        /// </summary>
        [NotNull]
        public FaultCode.DTC_Format DTC_Format { get; set; }

        /// <summary>
        /// See J1939 SPN.
        /// </summary>
        public int J1939_SPN { get; set; }

        /// <summary>
        /// See J1939 FMI.
        /// </summary>
        public int J1939_FMI { get; set; }

        /// <summary>
        /// ISO ECU node.
        /// </summary>
        public FaultCode.Node? ISO_ECU { get; set; }

        /// <summary>
        /// ISO ECU name.
        /// </summary>
        public string ISO_ECU_name { get; set; }

        /// <summary>
        /// ISO DTC.
        /// </summary>
        public int ISO_DTC { get; set; }

        /// <summary>
        /// See J1587 FMI.
        /// </summary>
        public int J1587_FMI { get; set; }

        /// <summary>
        /// J1587 diagnostic code number.
        /// </summary>
        public int J1587_DiagCodeNr { get; set; }

        /// <summary>
        /// J1587 type of diagnostic code.
        /// </summary>
        public FaultCode.TypeOfDC J1587_TypeOfDC { get; set; }

        /// <summary>
        /// See J1587 MID.
        /// </summary>
        public int J1587_MID { get; set; }

        /// <summary>
        /// Header text for fault codes page.
        /// </summary>
        public string HeaderText { get; set; }

        /// <summary>
        /// Type or FMI text for fault codes page.
        /// </summary>
        public string FaultTypeText { get; set; }

        /// <summary>
        /// Action text for fault codes page.
        /// </summary>
        public string ActionText { get; set; }

        /// <summary>
        /// Description of symptom for fault codes page.
        ///
        /// For example: Will cause no noticeable performance issues in most cases.
        /// </summary>
        public string SymptomText { get; set; }

        /// <summary>
        /// Icon of the fault code.
        /// </summary>
        public FaultCode.Icon Icon { get; set; }
    }
}
