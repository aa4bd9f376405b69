/*
 * Builds a fixed catalogue of typed parameters, sorted into groups keyed by family and group
 * index, and sends incoming byte messages to the matching group. The constructor registers every
 * group in ParameterGroups, creates each parameter and attaches it to one group, then flattens all
 * groups into AllParameters. Every list and tag-set property filters AllParameters by tag each
 * time it is read, so its contents come from the tag arrays given here. Update splits a message
 * into family, index and payload. It applies two Internal gateway switches to the active boat
 * settings, passes the payload to the matching group and then raises ParameterWasUpdated.
 */
using System;
using Serilog;
using System.Linq;
using System.Collections.Generic;
using SelneVio.Platform.Helpers;
using SelneVio.Shared.Settings;

namespace SelneVio.Shared.Parameters
{
	/// <summary>
	/// Keeps two views of the same parameters: ParameterGroups, which Update searches by family and
	/// index, and AllParameters, which every filter reads. A parameter reaches AllParameters only
	/// if its group is listed in ParameterGroups when the constructor's final loop runs. A
	/// parameter attached to a listed group after construction can still be routed by Update, but
	/// it never shows up in any filtered list.
	/// </summary>
	public class ParametersDatabase : Singleton<ParametersDatabase>
	{
		/// <summary>
		/// Raised once at the end of each Update call that gets past decoding, whether or not any
		/// group matched, with this database as sender and EventArgs.Empty. It carries no detail of
		/// what changed, so handlers must re-read the lists or parameters they display.
		/// </summary>
		public event EventHandler ParameterWasUpdated;

		#region PARAMETER GROUPS

		/// <summary>
		/// Every group, in the order the constructor adds them. Update scans this list front to
		/// back, and the final constructor loop flattens it in the same order, which fixes the
		/// order of AllParameters. As built here it holds 49 groups, and each family and index pair
		/// occurs once, so a message can match at most one group.
		/// </summary>
		public List<ParameterGroup> ParameterGroups = new List<ParameterGroup>();

		/// <summary>
		/// Flat copy of every group's parameters, filled once at the end of the constructor: 160 as
		/// built here, 78 tagged Port, 78 tagged Starboard and 4 Easy Connect entries with no side
		/// tag. OrderBy keeps input order for equal keys, so parameters with the same FriendlyName
		/// stay in the order they have in this list.
		/// </summary>
		public List<Parameter> AllParameters = new List<Parameter>();

        #region Internal Parameters

        /// <summary>
        /// Internal groups take indices 0x00 to 0x08. Update matches on family and index together,
        /// so the EVC and fault-code families can reuse the same index numbers. Only the passkey,
        /// part number, serial number and SW number groups receive parameters in the constructor.
        /// The other Internal groups add nothing to AllParameters, yet Update can still hand them a
        /// payload.
        /// </summary>
        public ParameterGroup Param_Passkey = new ParameterGroup(ParameterFamily.Internal, 0x00);
		public ParameterGroup Param_NMBTGWPartnumber = new ParameterGroup(ParameterFamily.Internal, 0x01);
		public ParameterGroup Param_NMBTGWSerialNumber = new ParameterGroup(ParameterFamily.Internal, 0x02);
		public ParameterGroup Param_NMBTGWSWNumber = new ParameterGroup(ParameterFamily.Internal, 0x03);
		/// <summary>
		/// Update also checks Param_SetNMEATx and Param_SetMLTx by index before the normal routing.
		/// The first payload byte of a message sent to either one sets a gateway flag on the active
		/// boat.
		/// </summary>
		public ParameterGroup Param_SetNMEATx = new ParameterGroup(ParameterFamily.Internal, 0x04);
		public ParameterGroup Param_SetMLTx = new ParameterGroup(ParameterFamily.Internal, 0x05);
		public ParameterGroup Param_SetNMEADriveline = new ParameterGroup(ParameterFamily.Internal, 0x06);
		public ParameterGroup Param_ResetDevice = new ParameterGroup(ParameterFamily.Internal, 0x07);
		public ParameterGroup Param_MsgListVersion = new ParameterGroup(ParameterFamily.Internal, 0x08);

		/// <summary>
		/// Rebuilt on every read: each parameter tagged FirstPage, sorted by FriendlyName. As built
		/// here that is the four Easy Connect entries plus the Port and Starboard chassis IDs. Both
		/// chassis IDs are named Chassis ID, and the Port one stays first because its group comes
		/// earlier in AllParameters.
		/// </summary>
		public List<Parameter> VesselParameters
		{
			get { return FilteredParameterList("FirstPage").OrderBy(x => x.FriendlyName).ToList(); }
		}

		/// <summary>
		/// Sorted like VesselParameters but filtered on the Easy Connect tag alone. This leaves out
		/// both chassis IDs and returns the part number, SW number, serial number and passkey
		/// entries.
		/// </summary>
		public List<Parameter> VesselParametersTwinNonEVC
		{
			get { return FilteredParameterList("Easy Connect").OrderBy(x => x.FriendlyName).ToList(); }
		}

		#endregion

		#region EVC Parameters

		#region Port

		/// <summary>
		/// Port groups take indices 0x00 to 0x12 under family EVC_PT. Info1 to Info5 each receive a
		/// set of parameters built with idx values. The remaining fourteen groups, from ChassiNr to
		/// ICMMSW, each receive exactly one AsciiParameter in the constructor.
		/// </summary>
		public ParameterGroup EVCAbout_Info1PT = new ParameterGroup(ParameterFamily.EVC_PT, 0x00);
		public ParameterGroup EVCAbout_Info2PT = new ParameterGroup(ParameterFamily.EVC_PT, 0x01);
		public ParameterGroup EVCAbout_Info3PT = new ParameterGroup(ParameterFamily.EVC_PT, 0x02);
		public ParameterGroup EVCAbout_Info4PT = new ParameterGroup(ParameterFamily.EVC_PT, 0x03);
		public ParameterGroup EVCAbout_Info5PT = new ParameterGroup(ParameterFamily.EVC_PT, 0x04);
		public ParameterGroup EVCAbout_ChassiNrPT = new ParameterGroup(ParameterFamily.EVC_PT, 0x05);
		public ParameterGroup EVCAbout_InfoDisplayCSWPT = new ParameterGroup(ParameterFamily.EVC_PT, 0x06);
		public ParameterGroup EVCAbout_InfoMenuCSWPT = new ParameterGroup(ParameterFamily.EVC_PT, 0x07);
		public ParameterGroup EVCAbout_InfoTachoCSWPT = new ParameterGroup(ParameterFamily.EVC_PT, 0x08);
		public ParameterGroup EVCAbout_InfoG4CSWPT = new ParameterGroup(ParameterFamily.EVC_PT, 0x09);
		public ParameterGroup EVCAbout_InfoEKSCSWPT = new ParameterGroup(ParameterFamily.EVC_PT, 0x0A);
		public ParameterGroup EVCAbout_InfoFlexiCSWPT = new ParameterGroup(ParameterFamily.EVC_PT, 0x0B);
		public ParameterGroup EVCAbout_InfoBCUCSWPT = new ParameterGroup(ParameterFamily.EVC_PT, 0x0C);
		public ParameterGroup EVCAbout_InfoHCUMSWPT = new ParameterGroup(ParameterFamily.EVC_PT, 0x0D);
		public ParameterGroup EVCAbout_InfoPCUMSWPT = new ParameterGroup(ParameterFamily.EVC_PT, 0x0E);
		public ParameterGroup EVCAbout_InfoSUSMSWPT = new ParameterGroup(ParameterFamily.EVC_PT, 0x0F);
		public ParameterGroup EVCAbout_InfoEngMSWPT = new ParameterGroup(ParameterFamily.EVC_PT, 0x10);
		public ParameterGroup EVCAbout_InfoBCUMSWPT = new ParameterGroup(ParameterFamily.EVC_PT, 0x11);
		public ParameterGroup EVCAbout_InfoICMMSWPT = new ParameterGroup(ParameterFamily.EVC_PT, 0x12);

		/// <summary>
		/// Every parameter tagged Port, sorted by FriendlyName and rebuilt on each read; it
		/// includes the Port chassis ID, which carries Port next to FirstPage. Some names occur
		/// twice on one side: Docking, Trolling, Oil Quality Sensor and Crash Stop Assistant each
		/// appear once under Calibration and once as a feature or component. Callers that must tell
		/// these apart need the tags or key, not the name.
		/// </summary>
		public List<Parameter> PortParameters
		{
			get { return FilteredParameterList("Port").OrderBy(x => x.FriendlyName).ToList(); }
		}

		#endregion

		#region Starboard

		/// <summary>
		/// Starboard counterparts with the same indices 0x00 to 0x12. Only family EVC_SB separates
		/// them from the Port groups, and that family byte is what Update uses to pick a side.
		/// </summary>
		public ParameterGroup EVCAbout_Info1SB = new ParameterGroup(ParameterFamily.EVC_SB, 0x00);
		public ParameterGroup EVCAbout_Info2SB = new ParameterGroup(ParameterFamily.EVC_SB, 0x01);
		public ParameterGroup EVCAbout_Info3SB = new ParameterGroup(ParameterFamily.EVC_SB, 0x02);
		public ParameterGroup EVCAbout_Info4SB = new ParameterGroup(ParameterFamily.EVC_SB, 0x03);
		public ParameterGroup EVCAbout_Info5SB = new ParameterGroup(ParameterFamily.EVC_SB, 0x04);
		public ParameterGroup EVCAbout_ChassiNrSB = new ParameterGroup(ParameterFamily.EVC_SB, 0x05);
		public ParameterGroup EVCAbout_InfoDisplayCSWSB = new ParameterGroup(ParameterFamily.EVC_SB, 0x06);
		public ParameterGroup EVCAbout_InfoMenuCSWSB = new ParameterGroup(ParameterFamily.EVC_SB, 0x07);
		public ParameterGroup EVCAbout_InfoTachoCSWSB = new ParameterGroup(ParameterFamily.EVC_SB, 0x08);
		public ParameterGroup EVCAbout_InfoG4CSWSB = new ParameterGroup(ParameterFamily.EVC_SB, 0x09);
		public ParameterGroup EVCAbout_InfoEKSCSWSB = new ParameterGroup(ParameterFamily.EVC_SB, 0x0A);
		public ParameterGroup EVCAbout_InfoFlexiCSWSB = new ParameterGroup(ParameterFamily.EVC_SB, 0x0B);
		public ParameterGroup EVCAbout_InfoBCUCSWSB = new ParameterGroup(ParameterFamily.EVC_SB, 0x0C);
		public ParameterGroup EVCAbout_InfoHCUMSWSB = new ParameterGroup(ParameterFamily.EVC_SB, 0x0D);
		public ParameterGroup EVCAbout_InfoPCUMSWSB = new ParameterGroup(ParameterFamily.EVC_SB, 0x0E);
		public ParameterGroup EVCAbout_InfoSUSMSWSB = new ParameterGroup(ParameterFamily.EVC_SB, 0x0F);
		public ParameterGroup EVCAbout_InfoEngMSWSB = new ParameterGroup(ParameterFamily.EVC_SB, 0x10);
		public ParameterGroup EVCAbout_InfoBCUMSWSB = new ParameterGroup(ParameterFamily.EVC_SB, 0x11);
		public ParameterGroup EVCAbout_InfoICMMSWSB = new ParameterGroup(ParameterFamily.EVC_SB, 0x12);

		/// <summary>
		/// Built like PortParameters but on the Starboard tag. As built here it yields 78
		/// parameters with the same names and categories as the Port list.
		/// </summary>
		public List<Parameter> StarboardParameters
		{
			get { return FilteredParameterList("Starboard").OrderBy(x => x.FriendlyName).ToList(); }
		}

		#endregion

        /// <summary>
        /// Fault-code groups in their own family, at indices 0x00 and 0x01. The constructor
        /// attaches no parameters to them, so they matter only to Update, which still passes them a
        /// payload whose family and index match.
        /// </summary>
        public ParameterGroup Param_FaultcodeBuffer = new ParameterGroup(ParameterFamily.OfflineFaultCodes, 0x00);
        public ParameterGroup Param_FaultcodeBufferEngineHours = new ParameterGroup(ParameterFamily.OfflineFaultCodes, 0x01);

        #endregion

        #endregion

        #region PARAMETER GROUPS CONSTRUCTOR

        /// <summary>
        /// By the time this body runs, the field initializers have already created every group.
        /// Keep the order: register the groups, create the parameters, attach them with
        /// AddParameter, and flatten last. A group left out of ParameterGroups is never routed or
        /// flattened, and a parameter attached after the final loop is missing from AllParameters
        /// and from every filtered list.
        /// </summary>
        public ParametersDatabase()
		{
			// The order of registration sets both the order in which Update scans groups and the
			// order in which AllParameters is filled.
			ParameterGroups.Add(Param_Passkey);
			ParameterGroups.Add(Param_NMBTGWPartnumber);
			ParameterGroups.Add(Param_NMBTGWSerialNumber);
			ParameterGroups.Add(Param_NMBTGWSWNumber);
			ParameterGroups.Add(Param_SetNMEATx);
			ParameterGroups.Add(Param_SetMLTx);
			ParameterGroups.Add(Param_SetNMEADriveline);
			ParameterGroups.Add(Param_ResetDevice);
			ParameterGroups.Add(Param_MsgListVersion);

			#region EVC PORT

			// The EVC groups are registered one side at a time, so every Port parameter comes
			// before every Starboard one in AllParameters. This is why the Port chassis ID wins
			// its name tie when sorted.
			ParameterGroups.Add(EVCAbout_Info1PT);
			ParameterGroups.Add(EVCAbout_Info2PT);
			ParameterGroups.Add(EVCAbout_Info3PT);
			ParameterGroups.Add(EVCAbout_Info4PT);
			ParameterGroups.Add(EVCAbout_Info5PT);
			ParameterGroups.Add(EVCAbout_ChassiNrPT);
			ParameterGroups.Add(EVCAbout_InfoDisplayCSWPT);
			ParameterGroups.Add(EVCAbout_InfoMenuCSWPT);
			ParameterGroups.Add(EVCAbout_InfoTachoCSWPT);
			ParameterGroups.Add(EVCAbout_InfoG4CSWPT);
			ParameterGroups.Add(EVCAbout_InfoEKSCSWPT);
			ParameterGroups.Add(EVCAbout_InfoFlexiCSWPT);
			ParameterGroups.Add(EVCAbout_InfoBCUCSWPT);
			ParameterGroups.Add(EVCAbout_InfoHCUMSWPT);
			ParameterGroups.Add(EVCAbout_InfoPCUMSWPT);
			ParameterGroups.Add(EVCAbout_InfoSUSMSWPT);
			ParameterGroups.Add(EVCAbout_InfoEngMSWPT);
			ParameterGroups.Add(EVCAbout_InfoBCUMSWPT);
			ParameterGroups.Add(EVCAbout_InfoICMMSWPT);

			#endregion

			#region EVC STARBOARD

			ParameterGroups.Add(EVCAbout_Info1SB);
			ParameterGroups.Add(EVCAbout_Info2SB);
			ParameterGroups.Add(EVCAbout_Info3SB);
			ParameterGroups.Add(EVCAbout_Info4SB);
			ParameterGroups.Add(EVCAbout_Info5SB);
			ParameterGroups.Add(EVCAbout_ChassiNrSB);
			ParameterGroups.Add(EVCAbout_InfoDisplayCSWSB);
			ParameterGroups.Add(EVCAbout_InfoMenuCSWSB);
			ParameterGroups.Add(EVCAbout_InfoTachoCSWSB);
			ParameterGroups.Add(EVCAbout_InfoG4CSWSB);
			ParameterGroups.Add(EVCAbout_InfoEKSCSWSB);
			ParameterGroups.Add(EVCAbout_InfoFlexiCSWSB);
			ParameterGroups.Add(EVCAbout_InfoBCUCSWSB);
			ParameterGroups.Add(EVCAbout_InfoHCUMSWSB);
			ParameterGroups.Add(EVCAbout_InfoPCUMSWSB);
			ParameterGroups.Add(EVCAbout_InfoSUSMSWSB);
			ParameterGroups.Add(EVCAbout_InfoEngMSWSB);
			ParameterGroups.Add(EVCAbout_InfoBCUMSWSB);
			ParameterGroups.Add(EVCAbout_InfoICMMSWSB);

			#endregion

            #region DIAGNOSTICS

            // Registered so that Update can route fault-code messages to these groups, even though
            // they add no parameters here.
            ParameterGroups.Add(Param_FaultcodeBuffer);
            ParameterGroups.Add(Param_FaultcodeBufferEngineHours);

            #endregion

			#region Param_ChassiNrPT_SB

			// The chassis IDs are the only ASCII parameters with length 16; every other ASCII
			// identifier here uses 11. Their FirstPage tag places them in VesselParameters, and
			// the side tag decides which driveline counts from FirstPageParameters include them.
			var Param_ChassiNr_PT = new AsciiParameter(
				key: "EVCAbout_ChassiNrPT",
				friendlyname: "Chassis ID",
				tags: new string[] { "Port", "Software", "FirstPage" },
				length: 16);

			// FirstPageParameters drops this Starboard chassis ID for a single driveline, because
			// it carries the Starboard tag.
			var Param_ChassiNr_SB = new AsciiParameter(
				key: "EVCAbout_ChassiNrSB",
				friendlyname: "Chassis ID",
				tags: new string[] { "Starboard", "Software", "FirstPage" },
				length: 16);

			#endregion

			#region Install_Boat_PT

			// The thirteen Info1 parameters use idx 0 to 12, once each. The AddParameter calls
			// below follow the variable names, not the idx order. The first tag gives the side,
			// and the second gives the category that TagsForPort collects, here Steering
			// Components.
			var Param_Install_Boat_PT_AutoPilotConnected = new BoolParameter(
				key: "ParamInfoAutoPilotPT",
				friendlyname: "Autopilot",
				tags: new string[] { "Port", "Steering Components" },
				idx: 10);

			// FLSConnected, CalibrationType, LeverType, NumHCU and NumLevers are the
			// ByteParameters in this group; the rest are BoolParameters. Switching a parameter
			// between the two kinds changes the parameter type that consumers of the lists
			// receive.
			var Param_Install_Boat_PT_FLSConnected = new ByteParameter(
				key: "ParamInfoFLSConnectedPT",
				friendlyname: "FLS",
				tags: new string[] { "Port", "External Components" },
				idx: 11);

			var Param_Install_Boat_PT_FWSenderPresent = new BoolParameter(
				key: "ParamInfoFreshWaterSenderPT",
				friendlyname: "Fresh Water Sensor",
				tags: new string[] { "Port", "Fresh Water" },
				idx: 12);

			var Param_Install_Boat_PT_JoystickConnected = new BoolParameter(
				key: "ParamInfoJoystickPT",
				friendlyname: "Joystick",
				tags: new string[] { "Port", "Steering Components" },
				idx: 7);

			var Param_Install_Boat_PT_CalibrationType = new ByteParameter(
				key: "ParamInfoLeverCalTypePT",
				friendlyname: "Calibration Type",
				tags: new string[] { "Port", "Control Lever" },
				idx: 4);

			var Param_Install_Boat_PT_LeverType = new ByteParameter(
				key: "ParamInfoLeverTypePT",
				friendlyname: "Lever Type",
				tags: new string[] { "Port", "Control Lever" },
				idx: 5);

			var Param_Install_Boat_PT_StationPanelConnected = new BoolParameter(
				key: "ParamInfoMainPanelConnPT",
				friendlyname: "Station Panel",
				tags: new string[] { "Port", "External Components" },
				idx: 6);

			var Param_Install_Boat_PT_NumHCU = new ByteParameter(
				key: "ParamInfoNumHCUPT",
				friendlyname: "Number of HCU",
				tags: new string[] { "Port", "Network" },
				idx: 0);

			var Param_Install_Boat_PT_NumLevers = new ByteParameter(
				key: "ParamInfoNumLeversPT",
				friendlyname: "Number of Levers",
				tags: new string[] { "Port", "Control Lever" },
				idx: 3);

			// NumPCU and NumSUS are BoolParameters despite their count-style names, and their
			// labels read PCU Present and SUS/SCU Present to match.
			var Param_Install_Boat_PT_NumPCU = new BoolParameter(
				key: "ParamInfoNumPCUPT",
				friendlyname: "PCU Present",
				tags: new string[] { "Port", "Network" },
				idx: 1);

			var Param_Install_Boat_PT_NumSUS = new BoolParameter(
				key: "ParamInfoNumSUSPT",
				friendlyname: "SUS/SCU Present",
				tags: new string[] { "Port", "Network" },
				idx: 2);

			var Param_Install_Boat_PT_SteeringWheelConnected = new BoolParameter(
				key: "ParamInfoSteeringWheelPT",
				friendlyname: "Steering Wheel",
				tags: new string[] { "Port", "Steering Components" },
				idx: 8);

			var Param_Install_Boat_PT_TrimPanelConnected = new BoolParameter(
				key: "ParamInfoTrimPanelPT",
				friendlyname: "Power Trim Panel",
				tags: new string[] { "Port", "Power Trim" },
				idx: 9);

			// Attaching to EVCAbout_Info1PT places these parameters under family EVC_PT, index
			// 0x00, which is how Update reaches them. A parameter created above but never attached
			// would be dropped and would appear in no list.
			EVCAbout_Info1PT.AddParameter(Param_Install_Boat_PT_AutoPilotConnected);
			EVCAbout_Info1PT.AddParameter(Param_Install_Boat_PT_FLSConnected);
			EVCAbout_Info1PT.AddParameter(Param_Install_Boat_PT_FWSenderPresent);
			EVCAbout_Info1PT.AddParameter(Param_Install_Boat_PT_JoystickConnected);
			EVCAbout_Info1PT.AddParameter(Param_Install_Boat_PT_CalibrationType);
			EVCAbout_Info1PT.AddParameter(Param_Install_Boat_PT_LeverType);
			EVCAbout_Info1PT.AddParameter(Param_Install_Boat_PT_StationPanelConnected);
			EVCAbout_Info1PT.AddParameter(Param_Install_Boat_PT_NumHCU);
			EVCAbout_Info1PT.AddParameter(Param_Install_Boat_PT_NumLevers);
			EVCAbout_Info1PT.AddParameter(Param_Install_Boat_PT_NumPCU);
			EVCAbout_Info1PT.AddParameter(Param_Install_Boat_PT_NumSUS);
			EVCAbout_Info1PT.AddParameter(Param_Install_Boat_PT_SteeringWheelConnected);
			EVCAbout_Info1PT.AddParameter(Param_Install_Boat_PT_TrimPanelConnected);

			#endregion

			#region Install_Boat_SB

			// Mirrors the Port Info1 block with the same types, labels, categories and idx values,
			// but SB keys and the Starboard tag. Keeping the blocks in step keeps TagsForPort and
			// TagsForStarboard equal and the two side lists the same length.
			var Param_Install_Boat_SB_AutoPilotConnected = new BoolParameter(
				key: "ParamInfoAutoPilotSB",
				friendlyname: "Autopilot",
				tags: new string[] { "Starboard", "Steering Components" },
				idx: 10);

			var Param_Install_Boat_SB_FLSConnected = new ByteParameter(
				key: "ParamInfoFLSConnectedSB",
				friendlyname: "FLS",
				tags: new string[] { "Starboard", "External Components" },
				idx: 11);

			var Param_Install_Boat_SB_FWSenderPresent = new BoolParameter(
				key: "ParamInfoFreshWaterSenderSB",
				friendlyname: "Fresh Water Sensor",
				tags: new string[] { "Starboard", "Fresh Water" },
				idx: 12);

			var Param_Install_Boat_SB_JoystickConnected = new BoolParameter(
				key: "ParamInfoJoystickSB",
				friendlyname: "Joystick",
				tags: new string[] { "Starboard", "Steering Components" },
				idx: 7);

			var Param_Install_Boat_SB_CalibrationType = new ByteParameter(
				key: "ParamInfoLeverCalTypeSB",
				friendlyname: "Calibration Type",
				tags: new string[] { "Starboard", "Control Lever" },
				idx: 4);

			var Param_Install_Boat_SB_LeverType = new ByteParameter(
				key: "ParamInfoLeverTypeSB",
				friendlyname: "Lever Type",
				tags: new string[] { "Starboard", "Control Lever" },
				idx: 5);

			var Param_Install_Boat_SB_StationPanelConnected = new BoolParameter(
				key: "ParamInfoMainPanelConnSB",
				friendlyname: "Station Panel",
				tags: new string[] { "Starboard", "External Components" },
				idx: 6);

			var Param_Install_Boat_SB_NumHCU = new ByteParameter(
				key: "ParamInfoNumHCUSB",
				friendlyname: "Number of HCU",
				tags: new string[] { "Starboard", "Network" },
				idx: 0);

			var Param_Install_Boat_SB_NumLevers = new ByteParameter(
				key: "ParamInfoNumLeversSB",
				friendlyname: "Number of Levers",
				tags: new string[] { "Starboard", "Control Lever" },
				idx: 3);

			var Param_Install_Boat_SB_NumPCU = new BoolParameter(
				key: "ParamInfoNumPCUSB",
				friendlyname: "PCU Present",
				tags: new string[] { "Starboard", "Network" },
				idx: 1);

			var Param_Install_Boat_SB_NumSUS = new BoolParameter(
				key: "ParamInfoNumSUSSB",
				friendlyname: "SUS/SCU Present",
				tags: new string[] { "Starboard", "Network" },
				idx: 2);

			var Param_Install_Boat_SB_SteeringWheelConnected = new BoolParameter(
				key: "ParamInfoSteeringWheelSB",
				friendlyname: "Steering Wheel",
				tags: new string[] { "Starboard", "Steering Components" },
				idx: 8);

			var Param_Install_Boat_SB_TrimPanelConnected = new BoolParameter(
				key: "ParamInfoTrimPanelSB",
				friendlyname: "Power Trim Panel",
				tags: new string[] { "Starboard", "Power Trim" },
				idx: 9);

			// Attached under family EVC_SB, index 0x00, the Starboard match of the Port Info1
			// group.
			EVCAbout_Info1SB.AddParameter(Param_Install_Boat_SB_AutoPilotConnected);
			EVCAbout_Info1SB.AddParameter(Param_Install_Boat_SB_FLSConnected);
			EVCAbout_Info1SB.AddParameter(Param_Install_Boat_SB_FWSenderPresent);
			EVCAbout_Info1SB.AddParameter(Param_Install_Boat_SB_JoystickConnected);
			EVCAbout_Info1SB.AddParameter(Param_Install_Boat_SB_CalibrationType);
			EVCAbout_Info1SB.AddParameter(Param_Install_Boat_SB_LeverType);
			EVCAbout_Info1SB.AddParameter(Param_Install_Boat_SB_StationPanelConnected);
			EVCAbout_Info1SB.AddParameter(Param_Install_Boat_SB_NumHCU);
			EVCAbout_Info1SB.AddParameter(Param_Install_Boat_SB_NumLevers);
			EVCAbout_Info1SB.AddParameter(Param_Install_Boat_SB_NumPCU);
			EVCAbout_Info1SB.AddParameter(Param_Install_Boat_SB_NumSUS);
			EVCAbout_Info1SB.AddParameter(Param_Install_Boat_SB_SteeringWheelConnected);
			EVCAbout_Info1SB.AddParameter(Param_Install_Boat_SB_TrimPanelConnected);

			#endregion

			#region Install_Drivesystem_PT

			// The thirteen Info2 parameters again use idx 0 to 12, once each. FLSType is the only
			// ByteParameter in this block, and the one non-bool, non-byte entry is the
			// transmission type further down.
			var Param_Install_Drivesystem_PT_DockingEnabled = new BoolParameter(
				key: "ParamInfoDockingEnabledPT",
				friendlyname: "Docking",
				tags: new string[] { "Port", "Features" },
				idx: 12);

			var Param_Install_Drivesystem_PT_FLSType = new ByteParameter(
				key: "ParamInfoFLSTypePT",
				friendlyname: "FLS Type",
				tags: new string[] { "Port", "Components" },
				idx: 3);

			var Param_Install_Drivesystem_PT_LowSpeedModeEnabled = new BoolParameter(
				key: "ParamInfoLowspEnabledPT",
				friendlyname: "Low Speed",
				tags: new string[] { "Port", "Features" },
				idx: 9);

			var Param_Install_Drivesystem_PT_MultisensorConnected = new BoolParameter(
				key: "ParamInfoMultisensorPT",
				friendlyname: "Multisensor",
				tags: new string[] { "Port", "External Components" },
				idx: 2);

			var Param_Install_Drivesystem_PT_NMEAInterface = new BoolParameter(
				key: "ParamInfoNMEAInterfacePT",
				friendlyname: "NMEA Interface",
				tags: new string[] { "Port", "External Components" },
				idx: 5);

			var Param_Install_Drivesystem_PT_PTAEnabled = new BoolParameter(
				key: "ParamInfoPTAEnabledPT",
				friendlyname: "Power Trim Assist",
				tags: new string[] { "Port", "Features" },
				idx: 8);

			var Param_Install_Drivesystem_PT_RudderSenderPresent = new BoolParameter(
				key: "ParamInfoRudderSenderPT",
				friendlyname: "Rudder Angle",
				tags: new string[] { "Port", "Sensors" },
				idx: 0);

			var Param_Install_Drivesystem_PT_SlipValvePresent = new BoolParameter(
				key: "ParamInfoSlipValvePT",
				friendlyname: "Slip Valve",
				tags: new string[] { "Port", "Transmission" },
				idx: 6);

			var Param_Install_Drivesystem_PT_TransmissionSenderConnected = new BoolParameter(
				key: "ParamInfoTransmTPSenderPT",
				friendlyname: "Transmission",
				tags: new string[] { "Port", "Components" },
				idx: 7);

			// One of two TransmissionParameters in the catalogue; the other is its Starboard
			// mirror. Both are tagged Transmission, next to the Slip Valve flag.
			var Param_Install_Drivesystem_PT_TransmissionType = new TransmissionParameter(
				key: "ParamInfoTransmissionPT",
				friendlyname: "Transmission type",
				tags: new string[] { "Port", "Transmission" },
				idx: 4);

			var Param_Install_Drivesystem_PT_TrimSenderPresent = new BoolParameter(
				key: "ParamInfoTrimSenderPT",
				friendlyname: "Trim Sender",
				tags: new string[] { "Port", "Power Trim" },
				idx: 1);

			var Param_Install_Drivesystem_PT_TripCompEnabled = new BoolParameter(
				key: "ParamInfoTripCompEnabledPT",
				friendlyname: "Trip Computer",
				tags: new string[] { "Port", "Features" },
				idx: 11);

			var Param_Install_Drivesystem_PT_TrollEnabled = new BoolParameter(
				key: "ParamInfoTrollEnabledPT",
				friendlyname: "Trolling",
				tags: new string[] { "Port", "Features" },
				idx: 10);

			// Attached under family EVC_PT, index 0x01.
			EVCAbout_Info2PT.AddParameter(Param_Install_Drivesystem_PT_DockingEnabled);
			EVCAbout_Info2PT.AddParameter(Param_Install_Drivesystem_PT_FLSType);
			EVCAbout_Info2PT.AddParameter(Param_Install_Drivesystem_PT_LowSpeedModeEnabled);
			EVCAbout_Info2PT.AddParameter(Param_Install_Drivesystem_PT_MultisensorConnected);
			EVCAbout_Info2PT.AddParameter(Param_Install_Drivesystem_PT_NMEAInterface);
			EVCAbout_Info2PT.AddParameter(Param_Install_Drivesystem_PT_PTAEnabled);
			EVCAbout_Info2PT.AddParameter(Param_Install_Drivesystem_PT_RudderSenderPresent);
			EVCAbout_Info2PT.AddParameter(Param_Install_Drivesystem_PT_SlipValvePresent);
			EVCAbout_Info2PT.AddParameter(Param_Install_Drivesystem_PT_TransmissionSenderConnected);
			EVCAbout_Info2PT.AddParameter(Param_Install_Drivesystem_PT_TransmissionType);
			EVCAbout_Info2PT.AddParameter(Param_Install_Drivesystem_PT_TrimSenderPresent);
			EVCAbout_Info2PT.AddParameter(Param_Install_Drivesystem_PT_TripCompEnabled);
			EVCAbout_Info2PT.AddParameter(Param_Install_Drivesystem_PT_TrollEnabled);

			#endregion

			#region Install_Drivesystem_SB

			// Starboard mirror of Info2, with identical idx values, types and categories.
			var Param_Install_Drivesystem_SB_DockingEnabled = new BoolParameter(
				key: "ParamInfoDockingEnabledSB",
				friendlyname: "Docking",
				tags: new string[] { "Starboard", "Features" },
				idx: 12);

			var Param_Install_Drivesystem_SB_FLSType = new ByteParameter(
				key: "ParamInfoFLSTypeSB",
				friendlyname: "FLS Type",
				tags: new string[] { "Starboard", "Components" },
				idx: 3);

			var Param_Install_Drivesystem_SB_LowSpeedModeEnabled = new BoolParameter(
				key: "ParamInfoLowspEnabledSB",
				friendlyname: "Low Speed",
				tags: new string[] { "Starboard", "Features" },
				idx: 9);

			var Param_Install_Drivesystem_SB_MultisensorConnected = new BoolParameter(
				key: "ParamInfoMultisensorSB",
				friendlyname: "Multisensor",
				tags: new string[] { "Starboard", "External Components" },
				idx: 2);

			var Param_Install_Drivesystem_SB_NMEAInterface = new BoolParameter(
				key: "ParamInfoNMEAInterfaceSB",
				friendlyname: "NMEA Interface",
				tags: new string[] { "Starboard", "External Components" },
				idx: 5);

			var Param_Install_Drivesystem_SB_PTAEnabled = new BoolParameter(
				key: "ParamInfoPTAEnabledSB",
				friendlyname: "Power Trim Assist",
				tags: new string[] { "Starboard", "Features" },
				idx: 8);

			var Param_Install_Drivesystem_SB_RudderSenderPresent = new BoolParameter(
				key: "ParamInfoRudderSenderSB",
				friendlyname: "Rudder Angle",
				tags: new string[] { "Starboard", "Sensors" },
				idx: 0);

			var Param_Install_Drivesystem_SB_SlipValvePresent = new BoolParameter(
				key: "ParamInfoSlipValveSB",
				friendlyname: "Slip Valve",
				tags: new string[] { "Starboard", "Transmission" },
				idx: 6);

			var Param_Install_Drivesystem_SB_TransmissionSenderConnected = new BoolParameter(
				key: "ParamInfoTransmTPSenderSB",
				friendlyname: "Transmission",
				tags: new string[] { "Starboard", "Components" },
				idx: 7);

			var Param_Install_Drivesystem_SB_TransmissionType = new TransmissionParameter(
				key: "ParamInfoTransmissionSB",
				friendlyname: "Transmission type",
				tags: new string[] { "Starboard", "Transmission" },
				idx: 4);

			var Param_Install_Drivesystem_SB_TrimSenderPresent = new BoolParameter(
				key: "ParamInfoTrimSenderSB",
				friendlyname: "Trim Sender",
				tags: new string[] { "Starboard", "Power Trim" },
				idx: 1);

			var Param_Install_Drivesystem_SB_TripCompEnabled = new BoolParameter(
				key: "ParamInfoTripCompEnabledSB",
				friendlyname: "Trip Computer",
				tags: new string[] { "Starboard", "Features" },
				idx: 11);

			var Param_Install_Drivesystem_SB_TrollEnabled = new BoolParameter(
				key: "ParamInfoTrollEnabledSB",
				friendlyname: "Trolling",
				tags: new string[] { "Starboard", "Features" },
				idx: 10);

			// Attached under family EVC_SB, index 0x01.
			EVCAbout_Info2SB.AddParameter(Param_Install_Drivesystem_SB_DockingEnabled);
			EVCAbout_Info2SB.AddParameter(Param_Install_Drivesystem_SB_FLSType);
			EVCAbout_Info2SB.AddParameter(Param_Install_Drivesystem_SB_LowSpeedModeEnabled);
			EVCAbout_Info2SB.AddParameter(Param_Install_Drivesystem_SB_MultisensorConnected);
			EVCAbout_Info2SB.AddParameter(Param_Install_Drivesystem_SB_NMEAInterface);
			EVCAbout_Info2SB.AddParameter(Param_Install_Drivesystem_SB_PTAEnabled);
			EVCAbout_Info2SB.AddParameter(Param_Install_Drivesystem_SB_RudderSenderPresent);
			EVCAbout_Info2SB.AddParameter(Param_Install_Drivesystem_SB_SlipValvePresent);
			EVCAbout_Info2SB.AddParameter(Param_Install_Drivesystem_SB_TransmissionSenderConnected);
			EVCAbout_Info2SB.AddParameter(Param_Install_Drivesystem_SB_TransmissionType);
			EVCAbout_Info2SB.AddParameter(Param_Install_Drivesystem_SB_TrimSenderPresent);
			EVCAbout_Info2SB.AddParameter(Param_Install_Drivesystem_SB_TripCompEnabled);
			EVCAbout_Info2SB.AddParameter(Param_Install_Drivesystem_SB_TrollEnabled);

			#endregion

			#region Install_Drivesystem_External_PT

			// All thirteen Info3 parameters are BoolParameters with idx 0 to 12, once each. Labels
			// do not always echo keys: DPSEnabled is shown as DPS antenna and DPSSensorConnected
			// as GPS Sensor, so lookups by FriendlyName must use the label.
			var Param_Install_Drivesystem_External_PT_CPMConnected = new BoolParameter(
				key: "ParamInfoCPMConnectedPT",
				friendlyname: "CPM",
				tags: new string[] { "Port", "External Components" },
				idx: 1);

			var Param_Install_Drivesystem_External_PT_DPSEnabled = new BoolParameter(
				key: "ParamInfoDPSEnabledPT",
				friendlyname: "DPS antenna",
				tags: new string[] { "Port", "Features" },
				idx: 3);

			var Param_Install_Drivesystem_External_PT_DPSSensorConnected = new BoolParameter(
				key: "ParamInfoDPSSensorPT",
				friendlyname: "GPS Sensor",
				tags: new string[] { "Port", "External Components" },
				idx: 2);

			var Param_Install_Drivesystem_External_PT_DriveOilQualitySensConnected = new BoolParameter(
				key: "ParamInfoDriveOilQualitySensConnPT",
				friendlyname: "Oil Quality Sensor",
				tags: new string[] { "Port", "External Components" },
				idx: 8);

			var Param_Install_Drivesystem_External_PT_LanyardConnected = new BoolParameter(
				key: "ParamInfoLanyardConnPT",
				friendlyname: "Lanyard",
				tags: new string[] { "Port", "External Components" },
				idx: 9);

			var Param_Install_Drivesystem_External_PT_PropSensConnected = new BoolParameter(
				key: "ParamInfoPropSensConnPT",
				friendlyname: "Propeller RPM",
				tags: new string[] { "Port", "Sensors" },
				idx: 7);

			var Param_Install_Drivesystem_External_PT_SingleLeverEnabled = new BoolParameter(
				key: "ParamInfoSingleLeverEnabledPT",
				friendlyname: "Single Lever",
				tags: new string[] { "Port", "Features" },
				idx: 5);

			var Param_Install_Drivesystem_External_PT_SlipisCal = new BoolParameter(
				key: "ParamInfoSlipisCalPT",
				friendlyname: "Slip",
				tags: new string[] { "Port", "Calibration" },
				idx: 12);

			var Param_Install_Drivesystem_External_PT_SportFishEnabled = new BoolParameter(
				key: "ParamInfoSportFishEnabledPT",
				friendlyname: "Sportfish",
				tags: new string[] { "Port", "Features" },
				idx: 4);

			var Param_Install_Drivesystem_External_PT_SportFishPanelConnected = new BoolParameter(
				key: "ParamInfoSportFishPanelPT",
				friendlyname: "Sportfish Panel",
				tags: new string[] { "Port", "External Components" },
				idx: 6);

			var Param_Install_Drivesystem_External_PT_SteerPinEnabled = new BoolParameter(
				key: "ParamInfoSteerPinEnabledPT",
				friendlyname: "Joystick Driving",
				tags: new string[] { "Port", "Features" },
				idx: 10);

			var Param_Install_Drivesystem_External_PT_TUWEnabled = new BoolParameter(
				key: "ParamInfoTUWEnabledPT",
				friendlyname: "TUW",
				tags: new string[] { "Port", "Features" },
				idx: 0);

			var Param_Install_Drivesystem_External_PT_TowEnabled = new BoolParameter(
				key: "ParamInfoTowEnabledPT",
				friendlyname: "TOW",
				tags: new string[] { "Port", "Features" },
				idx: 11);

			// Attached under family EVC_PT, index 0x02. The blank line in this list has no effect
			// on the order.
			EVCAbout_Info3PT.AddParameter(Param_Install_Drivesystem_External_PT_CPMConnected);
			EVCAbout_Info3PT.AddParameter(Param_Install_Drivesystem_External_PT_DPSEnabled);
			EVCAbout_Info3PT.AddParameter(Param_Install_Drivesystem_External_PT_DPSSensorConnected);
			EVCAbout_Info3PT.AddParameter(Param_Install_Drivesystem_External_PT_DriveOilQualitySensConnected);
			EVCAbout_Info3PT.AddParameter(Param_Install_Drivesystem_External_PT_LanyardConnected);
			EVCAbout_Info3PT.AddParameter(Param_Install_Drivesystem_External_PT_PropSensConnected);
			EVCAbout_Info3PT.AddParameter(Param_Install_Drivesystem_External_PT_SingleLeverEnabled);
			EVCAbout_Info3PT.AddParameter(Param_Install_Drivesystem_External_PT_SlipisCal);

			EVCAbout_Info3PT.AddParameter(Param_Install_Drivesystem_External_PT_SportFishEnabled);
			EVCAbout_Info3PT.AddParameter(Param_Install_Drivesystem_External_PT_SportFishPanelConnected);
			EVCAbout_Info3PT.AddParameter(Param_Install_Drivesystem_External_PT_SteerPinEnabled);
			EVCAbout_Info3PT.AddParameter(Param_Install_Drivesystem_External_PT_TUWEnabled);
			EVCAbout_Info3PT.AddParameter(Param_Install_Drivesystem_External_PT_TowEnabled);

			#endregion

			#region Install_Drivesystem_External_SB

			// Starboard mirror of Info3, with the same idx values and labels.
			var Param_Install_Drivesystem_External_SB_CPMConnected = new BoolParameter(
				key: "ParamInfoCPMConnectedSB",
				friendlyname: "CPM",
				tags: new string[] { "Starboard", "External Components" },
				idx: 1);

			var Param_Install_Drivesystem_External_SB_DPSEnabled = new BoolParameter(
				key: "ParamInfoDPSEnabledSB",
				friendlyname: "DPS antenna",
				tags: new string[] { "Starboard", "Features" },
				idx: 3);

			var Param_Install_Drivesystem_External_SB_DPSSensorConnected = new BoolParameter(
				key: "ParamInfoDPSSensorSB",
				friendlyname: "GPS Sensor",
				tags: new string[] { "Starboard", "External Components" },
				idx: 2);

			var Param_Install_Drivesystem_External_SB_DriveOilQualitySensConnected = new BoolParameter(
				key: "ParamInfoDriveOilQualitySensConnSB",
				friendlyname: "Oil Quality Sensor",
				tags: new string[] { "Starboard", "External Components" },
				idx: 8);

			var Param_Install_Drivesystem_External_SB_LanyardConnected = new BoolParameter(
				key: "ParamInfoLanyardConnSB",
				friendlyname: "Lanyard",
				tags: new string[] { "Starboard", "External Components" },
				idx: 9);

			var Param_Install_Drivesystem_External_SB_PropSensConnected = new BoolParameter(
				key: "ParamInfoPropSensConnSB",
				friendlyname: "Propeller RPM",
				tags: new string[] { "Starboard", "Sensors" },
				idx: 7);

			var Param_Install_Drivesystem_External_SB_SingleLeverEnabled = new BoolParameter(
				key: "ParamInfoSingleLeverEnabledSB",
				friendlyname: "Single Lever",
				tags: new string[] { "Starboard", "Features" },
				idx: 5);

			var Param_Install_Drivesystem_External_SB_SlipisCal = new BoolParameter(
				key: "ParamInfoSlipisCalSB",
				friendlyname: "Slip",
				tags: new string[] { "Starboard", "Calibration" },
				idx: 12);

			var Param_Install_Drivesystem_External_SB_SportFishEnabled = new BoolParameter(
				key: "ParamInfoSportFishEnabledSB",
				friendlyname: "Sportfish",
				tags: new string[] { "Starboard", "Features" },
				idx: 4);

			var Param_Install_Drivesystem_External_SB_SportFishPanelConnected = new BoolParameter(
				key: "ParamInfoSportFishPanelSB",
				friendlyname: "Sportfish Panel",
				tags: new string[] { "Starboard", "External Components" },
				idx: 6);

			var Param_Install_Drivesystem_External_SB_SteerPinEnabled = new BoolParameter(
				key: "ParamInfoSteerPinEnabledSB",
				friendlyname: "Joystick Driving",
				tags: new string[] { "Starboard", "Features" },
				idx: 10);

			var Param_Install_Drivesystem_External_SB_TUWEnabled = new BoolParameter(
				key: "ParamInfoTUWEnabledSB",
				friendlyname: "TUW",
				tags: new string[] { "Starboard", "Features" },
				idx: 0);

			var Param_Install_Drivesystem_External_SB_TowEnabled = new BoolParameter(
				key: "ParamInfoTowEnabledSB",
				friendlyname: "TOW",
				tags: new string[] { "Starboard", "Features" },
				idx: 11);

			// Attached under family EVC_SB, index 0x02.
			EVCAbout_Info3SB.AddParameter(Param_Install_Drivesystem_External_SB_CPMConnected);
			EVCAbout_Info3SB.AddParameter(Param_Install_Drivesystem_External_SB_DPSEnabled);
			EVCAbout_Info3SB.AddParameter(Param_Install_Drivesystem_External_SB_DPSSensorConnected);
			EVCAbout_Info3SB.AddParameter(Param_Install_Drivesystem_External_SB_DriveOilQualitySensConnected);
			EVCAbout_Info3SB.AddParameter(Param_Install_Drivesystem_External_SB_LanyardConnected);
			EVCAbout_Info3SB.AddParameter(Param_Install_Drivesystem_External_SB_PropSensConnected);
			EVCAbout_Info3SB.AddParameter(Param_Install_Drivesystem_External_SB_SingleLeverEnabled);
			EVCAbout_Info3SB.AddParameter(Param_Install_Drivesystem_External_SB_SlipisCal);

			EVCAbout_Info3SB.AddParameter(Param_Install_Drivesystem_External_SB_SportFishEnabled);
			EVCAbout_Info3SB.AddParameter(Param_Install_Drivesystem_External_SB_SportFishPanelConnected);
			EVCAbout_Info3SB.AddParameter(Param_Install_Drivesystem_External_SB_SteerPinEnabled);
			EVCAbout_Info3SB.AddParameter(Param_Install_Drivesystem_External_SB_TUWEnabled);
			EVCAbout_Info3SB.AddParameter(Param_Install_Drivesystem_External_SB_TowEnabled);

			#endregion

			#region Install_OptionsReady_PT

			// Info4 mixes Calibration-tagged flags (the IsCal entries and PTisCal) with feature
			// and component flags, again with idx 0 to 12. HCUType is its only ByteParameter.
			var Param_Install_OptionsReady_PT_CCEnabled = new BoolParameter(
				key: "ParamInfoCCEnabledPT",
				friendlyname: "Cruise Mode",
				tags: new string[] { "Port", "Features" },
				idx: 8);

			var Param_Install_OptionsReady_PT_CCPanelConnected = new BoolParameter(
				key: "ParamInfoCCPanelConnPT",
				friendlyname: "Cruise Control Panel",
				tags: new string[] { "Port", "External Components" },
				idx: 11);

			var Param_Install_OptionsReady_PT_CSAIsCal = new BoolParameter(
				key: "ParamInfoCSAIsCalPT",
				friendlyname: "Crash Stop Assistant",
				tags: new string[] { "Port", "Calibration" },
				idx: 3);

			var Param_Install_OptionsReady_PT_CWESEnabled = new BoolParameter(
				key: "ParamInfoCWESEnabledPT",
				friendlyname: "CWES",
				tags: new string[] { "Port", "Features" },
				idx: 9);

			var Param_Install_OptionsReady_PT_CWESValveConnected = new BoolParameter(
				key: "ParamInfoCWESValvePT",
				friendlyname: "CWES Valve",
				tags: new string[] { "Port", "External Components" },
				idx: 10);

			var Param_Install_OptionsReady_PT_DockingIsCal = new BoolParameter(
				key: "ParamInfoDockingIsCalPT",
				friendlyname: "Docking",
				tags: new string[] { "Port", "Calibration" },
				idx: 1);

			var Param_Install_OptionsReady_PT_HCUType = new ByteParameter(
				key: "ParamInfoHCUTypePT",
				friendlyname: "HCU Type",
				tags: new string[] { "Port", "Components" },
				idx: 7);

			var Param_Install_OptionsReady_PT_HasVolumeControl = new BoolParameter(
				key: "ParamInfoHasVolumeControlPT",
				friendlyname: "Volume Control",
				tags: new string[] { "Port", "External Components" },
				idx: 6);

			var Param_Install_OptionsReady_PT_IdlespeedIsCal = new BoolParameter(
				key: "ParamInfoIdlespeedIsCalPT",
				friendlyname: "Idle speed",
				tags: new string[] { "Port", "Calibration" },
				idx: 4);

			var Param_Install_OptionsReady_PT_OilQSIsCal = new BoolParameter(
				key: "ParamInfoOilQSIsCalPT",
				friendlyname: "Oil Quality Sensor",
				tags: new string[] { "Port", "Calibration" },
				idx: 5);

			var Param_Install_OptionsReady_PT_PTisCal = new BoolParameter(
				key: "ParamInfoPTisCalPT",
				friendlyname: "Power Trim",
				tags: new string[] { "Port", "Calibration" },
				idx: 0);

			var Param_Install_OptionsReady_PT_SSPanelConnected = new BoolParameter(
				key: "ParamInfoSSPanelConnPT",
				friendlyname: "Start and Stop Panel",
				tags: new string[] { "Port", "External Components" },
				idx: 12);

			var Param_Install_OptionsReady_PT_TrollIsCal = new BoolParameter(
				key: "ParamInfoTrollIsCalPT",
				friendlyname: "Trolling",
				tags: new string[] { "Port", "Calibration" },
				idx: 2);

			// Attached under family EVC_PT, index 0x03.
			EVCAbout_Info4PT.AddParameter(Param_Install_OptionsReady_PT_CCEnabled);
			EVCAbout_Info4PT.AddParameter(Param_Install_OptionsReady_PT_CCPanelConnected);
			EVCAbout_Info4PT.AddParameter(Param_Install_OptionsReady_PT_CSAIsCal);
			EVCAbout_Info4PT.AddParameter(Param_Install_OptionsReady_PT_CWESEnabled);
			EVCAbout_Info4PT.AddParameter(Param_Install_OptionsReady_PT_CWESValveConnected);
			EVCAbout_Info4PT.AddParameter(Param_Install_OptionsReady_PT_DockingIsCal);
			EVCAbout_Info4PT.AddParameter(Param_Install_OptionsReady_PT_HCUType);
			EVCAbout_Info4PT.AddParameter(Param_Install_OptionsReady_PT_HasVolumeControl);
			EVCAbout_Info4PT.AddParameter(Param_Install_OptionsReady_PT_IdlespeedIsCal);
			EVCAbout_Info4PT.AddParameter(Param_Install_OptionsReady_PT_OilQSIsCal);
			EVCAbout_Info4PT.AddParameter(Param_Install_OptionsReady_PT_PTisCal);
			EVCAbout_Info4PT.AddParameter(Param_Install_OptionsReady_PT_SSPanelConnected);
			EVCAbout_Info4PT.AddParameter(Param_Install_OptionsReady_PT_TrollIsCal);

			#endregion

			#region Install_OptionsReady_SB

			// Starboard mirror of Info4.
			var Param_Install_OptionsReady_SB_CCEnabled = new BoolParameter(
				key: "ParamInfoCCEnabledSB",
				friendlyname: "Cruise Mode",
				tags: new string[] { "Starboard", "Features" },
				idx: 8);

			var Param_Install_OptionsReady_SB_CCPanelConnected = new BoolParameter(
				key: "ParamInfoCCPanelConnSB",
				friendlyname: "Cruise Control Panel",
				tags: new string[] { "Starboard", "External Components" },
				idx: 11);

			var Param_Install_OptionsReady_SB_CSAIsCal = new BoolParameter(
				key: "ParamInfoCSAIsCalSB",
				friendlyname: "Crash Stop Assistant",
				tags: new string[] { "Starboard", "Calibration" },
				idx: 3);

			var Param_Install_OptionsReady_SB_CWESEnabled = new BoolParameter(
				key: "ParamInfoCWESEnabledSB",
				friendlyname: "CWES",
				tags: new string[] { "Starboard", "Features" },
				idx: 9);

			var Param_Install_OptionsReady_SB_CWESValveConnected = new BoolParameter(
				key: "ParamInfoCWESValveSB",
				friendlyname: "CWES Valve",
				tags: new string[] { "Starboard", "External Components" },
				idx: 10);

			var Param_Install_OptionsReady_SB_DockingIsCal = new BoolParameter(
				key: "ParamInfoDockingIsCalSB",
				friendlyname: "Docking",
				tags: new string[] { "Starboard", "Calibration" },
				idx: 1);

			var Param_Install_OptionsReady_SB_HCUType = new ByteParameter(
				key: "ParamInfoHCUTypeSB",
				friendlyname: "HCU Type",
				tags: new string[] { "Starboard", "Components" },
				idx: 7);

			var Param_Install_OptionsReady_SB_HasVolumeControl = new BoolParameter(
				key: "ParamInfoHasVolumeControlSB",
				friendlyname: "Volume Control",
				tags: new string[] { "Starboard", "External Components" },
				idx: 6);

			var Param_Install_OptionsReady_SB_IdlespeedIsCal = new BoolParameter(
				key: "ParamInfoIdlespeedIsCalSB",
				friendlyname: "Idle speed",
				tags: new string[] { "Starboard", "Calibration" },
				idx: 4);

			var Param_Install_OptionsReady_SB_OilQSIsCal = new BoolParameter(
				key: "ParamInfoOilQSIsCalSB",
				friendlyname: "Oil Quality Sensor",
				tags: new string[] { "Starboard", "Calibration" },
				idx: 5);

			var Param_Install_OptionsReady_SB_PTisCal = new BoolParameter(
				key: "ParamInfoPTisCalSB",
				friendlyname: "Power Trim",
				tags: new string[] { "Starboard", "Calibration" },
				idx: 0);

			var Param_Install_OptionsReady_SB_SSPanelConnected = new BoolParameter(
				key: "ParamInfoSSPanelConnSB",
				friendlyname: "Start and Stop Panel",
				tags: new string[] { "Starboard", "External Components" },
				idx: 12);

			var Param_Install_OptionsReady_SB_TrollIsCal = new BoolParameter(
				key: "ParamInfoTrollIsCalSB",
				friendlyname: "Trolling",
				tags: new string[] { "Starboard", "Calibration" },
				idx: 2);

			// Attached under family EVC_SB, index 0x03.
			EVCAbout_Info4SB.AddParameter(Param_Install_OptionsReady_SB_CCEnabled);
			EVCAbout_Info4SB.AddParameter(Param_Install_OptionsReady_SB_CCPanelConnected);
			EVCAbout_Info4SB.AddParameter(Param_Install_OptionsReady_SB_CSAIsCal);
			EVCAbout_Info4SB.AddParameter(Param_Install_OptionsReady_SB_CWESEnabled);
			EVCAbout_Info4SB.AddParameter(Param_Install_OptionsReady_SB_CWESValveConnected);
			EVCAbout_Info4SB.AddParameter(Param_Install_OptionsReady_SB_DockingIsCal);
			EVCAbout_Info4SB.AddParameter(Param_Install_OptionsReady_SB_HCUType);
			EVCAbout_Info4SB.AddParameter(Param_Install_OptionsReady_SB_HasVolumeControl);
			EVCAbout_Info4SB.AddParameter(Param_Install_OptionsReady_SB_IdlespeedIsCal);
			EVCAbout_Info4SB.AddParameter(Param_Install_OptionsReady_SB_OilQSIsCal);
			EVCAbout_Info4SB.AddParameter(Param_Install_OptionsReady_SB_PTisCal);
			EVCAbout_Info4SB.AddParameter(Param_Install_OptionsReady_SB_SSPanelConnected);
			EVCAbout_Info4SB.AddParameter(Param_Install_OptionsReady_SB_TrollIsCal);

			#endregion

			#region Install_OptionsReady2_PT

			// Info5 has twelve parameters with idx 0 to 11, one fewer than the other Info groups.
			// KeyType and NumDriveLines are its ByteParameters, and NumDriveLines is the only
			// parameter on each side tagged General.
			var Param_Install_OptionsReady2_PT_CrashStopAssistantEnabled = new BoolParameter(
				key: "ParamInfoCrashStopAssistantPT",
				friendlyname: "Crash Stop Assistant",
				tags: new string[] { "Port", "Features" },
				idx: 1);

			var Param_Install_OptionsReady2_PT_HasBCU = new BoolParameter(
				key: "ParamInfoHasBCUPT",
				friendlyname: "BCU",
				tags: new string[] { "Port", "External Components" },
				idx: 4);

			var Param_Install_OptionsReady2_PT_HasBatterySensorConnected = new BoolParameter(
				key: "ParamInfoHasBatterySensorPT",
				friendlyname: "Battery Sensor",
				tags: new string[] { "Port", "External Components" },
				idx: 6);

			var Param_Install_OptionsReady2_PT_HasICM = new BoolParameter(
				key: "ParamInfoHasICMPT",
				friendlyname: "ICM",
				tags: new string[] { "Port", "External Components" },
				idx: 8);

			// The key names IOMTypeA but the label reads Swim Platform, so the label is what the
			// sorted lists order by.
			var Param_Install_OptionsReady2_PT_HasIOMTypeA = new BoolParameter(
				key: "ParamInfoHasIOMTypeAPT",
				friendlyname: "Swim Platform",
				tags: new string[] { "Port", "External Components" },
				idx: 9);

			var Param_Install_OptionsReady2_PT_HasPMDisplayConnected = new BoolParameter(
				key: "ParamInfoHasPMDisplayPT",
				friendlyname: "Battery Management Display",
				tags: new string[] { "Port", "External Components" },
				idx: 5);

			var Param_Install_OptionsReady2_PT_HasRFW = new BoolParameter(
				key: "ParamInfoHasRFWPT",
				friendlyname: "RF",
				tags: new string[] { "Port", "External Components" },
				idx: 3);

			var Param_Install_OptionsReady2_PT_HasSDM = new BoolParameter(
				key: "ParamInfoHasSDMPT",
				friendlyname: "Shutdown Module",
				tags: new string[] { "Port", "External Components" },
				idx: 10);

			var Param_Install_OptionsReady2_PT_KeyType = new ByteParameter(
				key: "ParamInfoKeyTypePT",
				friendlyname: "Key Type",
				tags: new string[] { "Port", "Components" },
				idx: 2);

			var Param_Install_OptionsReady2_PT_NumDriveLines = new ByteParameter(
				key: "ParamInfoNumDriveLinesPT",
				friendlyname: "Number of drivelines",
				tags: new string[] { "Port", "General" },
				idx: 11);

			var Param_Install_OptionsReady2_PT_ShiftInterruptEnabled = new BoolParameter(
				key: "ParamInfoShiftInterruptPT",
				friendlyname: "Shift Interrupt",
				tags: new string[] { "Port", "Features" },
				idx: 0);

			var Param_Install_OptionsReady2_PT_ThrottleLimitEnabled = new BoolParameter(
				key: "ParamInfoThrottleLimitPT",
				friendlyname: "Throttle limit",
				tags: new string[] { "Port", "Features" },
				idx: 7);

			// Attached under family EVC_PT, index 0x04.
			EVCAbout_Info5PT.AddParameter(Param_Install_OptionsReady2_PT_CrashStopAssistantEnabled);
			EVCAbout_Info5PT.AddParameter(Param_Install_OptionsReady2_PT_HasBCU);
			EVCAbout_Info5PT.AddParameter(Param_Install_OptionsReady2_PT_HasBatterySensorConnected);
			EVCAbout_Info5PT.AddParameter(Param_Install_OptionsReady2_PT_HasICM);
			EVCAbout_Info5PT.AddParameter(Param_Install_OptionsReady2_PT_HasIOMTypeA);
			EVCAbout_Info5PT.AddParameter(Param_Install_OptionsReady2_PT_HasPMDisplayConnected);
			EVCAbout_Info5PT.AddParameter(Param_Install_OptionsReady2_PT_HasRFW);
			EVCAbout_Info5PT.AddParameter(Param_Install_OptionsReady2_PT_HasSDM);
			EVCAbout_Info5PT.AddParameter(Param_Install_OptionsReady2_PT_KeyType);
			EVCAbout_Info5PT.AddParameter(Param_Install_OptionsReady2_PT_NumDriveLines);
			EVCAbout_Info5PT.AddParameter(Param_Install_OptionsReady2_PT_ShiftInterruptEnabled);
			EVCAbout_Info5PT.AddParameter(Param_Install_OptionsReady2_PT_ThrottleLimitEnabled);

			#endregion

			#region Install_OptionsReady2_SB

			// Starboard mirror of Info5, with the same twelve idx values.
			var Param_Install_OptionsReady2_SB_CrashStopAssistantEnabled = new BoolParameter(
				key: "ParamInfoCrashStopAssistantSB",
				friendlyname: "Crash Stop Assistant",
				tags: new string[] { "Starboard", "Features" },
				idx: 1);

			var Param_Install_OptionsReady2_SB_HasBCU = new BoolParameter(
				key: "ParamInfoHasBCUSB",
				friendlyname: "BCU",
				tags: new string[] { "Starboard", "External Components" },
				idx: 4);

			var Param_Install_OptionsReady2_SB_HasBatterySensorConnected = new BoolParameter(
				key: "ParamInfoHasBatterySensorSB",
				friendlyname: "Battery Sensor",
				tags: new string[] { "Starboard", "External Components" },
				idx: 6);

			var Param_Install_OptionsReady2_SB_HasICM = new BoolParameter(
				key: "ParamInfoHasICMSB",
				friendlyname: "ICM",
				tags: new string[] { "Starboard", "External Components" },
				idx: 8);

			var Param_Install_OptionsReady2_SB_HasIOMTypeA = new BoolParameter(
				key: "ParamInfoHasIOMTypeASB",
				friendlyname: "Swim Platform",
				tags: new string[] { "Starboard", "External Components" },
				idx: 9);

			var Param_Install_OptionsReady2_SB_HasPMDisplayConnected = new BoolParameter(
				key: "ParamInfoHasPMDisplaySB",
				friendlyname: "Battery Management Display",
				tags: new string[] { "Starboard", "External Components" },
				idx: 5);

			var Param_Install_OptionsReady2_SB_HasRFW = new BoolParameter(
				key: "ParamInfoHasRFWSB",
				friendlyname: "RF",
				tags: new string[] { "Starboard", "External Components" },
				idx: 3);

			var Param_Install_OptionsReady2_SB_HasSDM = new BoolParameter(
				key: "ParamInfoHasSDMSB",
				friendlyname: "Shutdown Module",
				tags: new string[] { "Starboard", "External Components" },
				idx: 10);

			var Param_Install_OptionsReady2_SB_KeyType = new ByteParameter(
				key: "ParamInfoKeyTypeSB",
				friendlyname: "Key Type",
				tags: new string[] { "Starboard", "Components" },
				idx: 2);

			var Param_Install_OptionsReady2_SB_NumDriveLines = new ByteParameter(
				key: "ParamInfoNumDriveLinesSB",
				friendlyname: "Number of drivelines",
				tags: new string[] { "Starboard", "General" },
				idx: 11);

			var Param_Install_OptionsReady2_SB_ShiftInterruptEnabled = new BoolParameter(
				key: "ParamInfoShiftInterruptSB",
				friendlyname: "Shift Interrupt",
				tags: new string[] { "Starboard", "Features" },
				idx: 0);

			var Param_Install_OptionsReady2_SB_ThrottleLimitEnabled = new BoolParameter(
				key: "ParamInfoThrottleLimitSB",
				friendlyname: "Throttle limit",
				tags: new string[] { "Starboard", "Features" },
				idx: 7);

			// Attached under family EVC_SB, index 0x04.
			EVCAbout_Info5SB.AddParameter(Param_Install_OptionsReady2_SB_CrashStopAssistantEnabled);
			EVCAbout_Info5SB.AddParameter(Param_Install_OptionsReady2_SB_HasBCU);
			EVCAbout_Info5SB.AddParameter(Param_Install_OptionsReady2_SB_HasBatterySensorConnected);
			EVCAbout_Info5SB.AddParameter(Param_Install_OptionsReady2_SB_HasICM);
			EVCAbout_Info5SB.AddParameter(Param_Install_OptionsReady2_SB_HasIOMTypeA);
			EVCAbout_Info5SB.AddParameter(Param_Install_OptionsReady2_SB_HasPMDisplayConnected);
			EVCAbout_Info5SB.AddParameter(Param_Install_OptionsReady2_SB_HasRFW);
			EVCAbout_Info5SB.AddParameter(Param_Install_OptionsReady2_SB_HasSDM);
			EVCAbout_Info5SB.AddParameter(Param_Install_OptionsReady2_SB_KeyType);
			EVCAbout_Info5SB.AddParameter(Param_Install_OptionsReady2_SB_NumDriveLines);
			EVCAbout_Info5SB.AddParameter(Param_Install_OptionsReady2_SB_ShiftInterruptEnabled);
			EVCAbout_Info5SB.AddParameter(Param_Install_OptionsReady2_SB_ThrottleLimitEnabled);

			#endregion

			#region InfoBCUC_CSW_PT

			// Each software identifier is an 11-length AsciiParameter tagged Software. Its key
			// repeats the name of the group field it is attached to further down, here
			// EVCAbout_InfoBCUCSWPT. All of them are created first and attached together after the
			// Easy Connect block.
			var Param_InfoBCUC_CSW_PT = new AsciiParameter(
				key: "EVCAbout_InfoBCUCSWPT",
				friendlyname: "BCM CSW ID",
				tags: new string[] { "Port", "Software" },
				length: 11);

			#endregion

			#region InfoBCUC_CSW_SB

			// Starboard counterpart. The pattern of creating a Port identifier and then its
			// Starboard twin repeats through every software identifier below.
			var Param_InfoBCUC_CSW_SB = new AsciiParameter(
				key: "EVCAbout_InfoBCUCSWSB",
				friendlyname: "BCM CSW ID",
				tags: new string[] { "Starboard", "Software" },
				length: 11);

			#endregion

			#region InfoBCUM_MSW_PT

			var Param_InfoBCUM_MSW_PT = new AsciiParameter(
				key: "EVCAbout_InfoBCUMSWPT",
				friendlyname: "BCM MSW ID",
				tags: new string[] { "Port", "Software" },
				length: 11);

			#endregion

			#region InfoBCUM_MSW_SB

			var Param_InfoBCUM_MSW_SB = new AsciiParameter(
				key: "EVCAbout_InfoBCUMSWSB",
				friendlyname: "BCM MSW ID",
				tags: new string[] { "Starboard", "Software" },
				length: 11);

			#endregion

			#region InfoDisplay_CSW_PT

			var Param_InfoDisplay_CSW_PT = new AsciiParameter(
				key: "EVCAbout_InfoDisplayCSWPT",
				friendlyname: "Display CSW ID",
				tags: new string[] { "Port", "Software" },
				length: 11);

			#endregion

			#region InfoDisplay_CSW_SB

			var Param_InfoDisplay_CSW_SB = new AsciiParameter(
				key: "EVCAbout_InfoDisplayCSWSB",
				friendlyname: "Display CSW ID",
				tags: new string[] { "Starboard", "Software" },
				length: 11);

			#endregion

			#region InfoEKS_CSW_PT

			var Param_InfoEKS_CSW_PT = new AsciiParameter(
				key: "EVCAbout_InfoEKSCSWPT",
				friendlyname: "E-key CSW ID",
				tags: new string[] { "Port", "Software" },
				length: 11);

			#endregion

			#region InfoEKS_CSW_SB

			var Param_InfoEKS_CSW_SB = new AsciiParameter(
				key: "EVCAbout_InfoEKSCSWSB",
				friendlyname: "E-key CSW ID",
				tags: new string[] { "Starboard", "Software" },
				length: 11);

			#endregion

			#region InfoEngM_MSW_PT

			var Param_InfoEngM_MSW_PT = new AsciiParameter(
				key: "EVCAbout_InfoEngMSWPT",
				friendlyname: "Engine MSW ID",
				tags: new string[] { "Port", "Software" },
				length: 11);

			#endregion

			#region InfoEngM_MSW_SB

			var Param_InfoEngM_MSW_SB = new AsciiParameter(
				key: "EVCAbout_InfoEngMSWSB",
				friendlyname: "Engine MSW ID",
				tags: new string[] { "Starboard", "Software" },
				length: 11);

			#endregion

			#region InfoFlexi_CSW_PT

			var Param_InfoFlexi_CSW_PT = new AsciiParameter(
				key: "EVCAbout_InfoFlexiCSWPT",
				friendlyname: "Flexi CSW ID",
				tags: new string[] { "Port", "Software" },
				length: 11);

			#endregion

			#region InfoFlexi_CSW_SB

			var Param_InfoFlexi_CSW_SB = new AsciiParameter(
				key: "EVCAbout_InfoFlexiCSWSB",
				friendlyname: "Flexi CSW ID",
				tags: new string[] { "Starboard", "Software" },
				length: 11);

			#endregion

			#region InfoG4_CSW_PT

			var Param_InfoG4_CSW_PT = new AsciiParameter(
				key: "EVCAbout_InfoG4CSWPT",
				friendlyname: "MFD CSW ID",
				tags: new string[] { "Port", "Software" },
				length: 11);

			#endregion

			#region InfoG4_CSW_SB

			var Param_InfoG4_CSW_SB = new AsciiParameter(
				key: "EVCAbout_InfoG4CSWSB",
				friendlyname: "MFD CSW ID",
				tags: new string[] { "Starboard", "Software" },
				length: 11);

			#endregion

			#region InfoHCUM_MSW_PT

			var Param_InfoHCUM_MSW_PT = new AsciiParameter(
				key: "EVCAbout_InfoHCUMSWPT",
				friendlyname: "HCU MSW ID",
				tags: new string[] { "Port", "Software" },
				length: 11);

			#endregion

			#region InfoHCUM_MSW_SB

			var Param_InfoHCUM_MSW_SB = new AsciiParameter(
				key: "EVCAbout_InfoHCUMSWSB",
				friendlyname: "HCU MSW ID",
				tags: new string[] { "Starboard", "Software" },
				length: 11);

			#endregion

			#region InfoICM_MSW_PT

			var Param_InfoICM_MSW_PT = new AsciiParameter(
				key: "EVCAbout_InfoICMMSWPT",
				friendlyname: "ICM MSW ID",
				tags: new string[] { "Port", "Software" },
				length: 11);

			#endregion

			#region InfoICM_MSW_SB

			var Param_InfoICM_MSW_SB = new AsciiParameter(
				key: "EVCAbout_InfoICMMSWSB",
				friendlyname: "ICM MSW ID",
				tags: new string[] { "Starboard", "Software" },
				length: 11);

			#endregion

			#region InfoMenu_CSW_PT

			var Param_InfoMenu_CSW_PT = new AsciiParameter(
				key: "EVCAbout_InfoMenuCSWPT",
				friendlyname: "Menu CSW ID",
				tags: new string[] { "Port", "Software" },
				length: 11);

			#endregion

			#region InfoMenu_CSW_SB

			var Param_InfoMenu_CSW_SB = new AsciiParameter(
				key: "EVCAbout_InfoMenuCSWSB",
				friendlyname: "Menu CSW ID",
				tags: new string[] { "Starboard", "Software" },
				length: 11);

			#endregion

			#region InfoPCUM_MSW_PT

			var Param_InfoPCUM_MSW_PT = new AsciiParameter(
				key: "EVCAbout_InfoPCUMSWPT",
				friendlyname: "PCU MSW ID",
				tags: new string[] { "Port", "Software" },
				length: 11);

			#endregion

			#region InfoPCUM_MSW_SB

			var Param_InfoPCUM_MSW_SB = new AsciiParameter(
				key: "EVCAbout_InfoPCUMSWSB",
				friendlyname: "PCU MSW ID",
				tags: new string[] { "Starboard", "Software" },
				length: 11);

			#endregion

			#region InfoSUSM_MSW_PT

			var Param_InfoSUSM_MSW_PT = new AsciiParameter(
				key: "EVCAbout_InfoSUSMSWPT",
				friendlyname: "SUS / SCU MSW ID",
				tags: new string[] { "Port", "Software" },
				length: 11);

			#endregion

			#region InfoSUSM_MSW_SB

			var Param_InfoSUSM_MSW_SB = new AsciiParameter(
				key: "EVCAbout_InfoSUSMSWSB",
				friendlyname: "SUS / SCU MSW ID",
				tags: new string[] { "Starboard", "Software" },
				length: 11);

			#endregion

			#region InfoTacho_CSW_PT

			var Param_InfoTacho_CSW_PT = new AsciiParameter(
				key: "EVCAbout_InfoTachoCSWPT",
				friendlyname: "Tacho MSW ID",
				tags: new string[] { "Port", "Software" },
				length: 11);

			#endregion

			#region InfoTacho_CSW_SB

			var Param_InfoTacho_CSW_SB = new AsciiParameter(
				key: "EVCAbout_InfoTachoCSWSB",
				friendlyname: "Tacho MSW ID",
				tags: new string[] { "Starboard", "Software" },
				length: 11);

			#endregion

            // Created and attached in one expression because nothing else refers to these
            // parameters. All four Easy Connect entries carry Vessel, Easy Connect and FirstPage
            // but no side tag, so every FirstPageParameters result keeps them.
            Param_NMBTGWPartnumber.AddParameter(new AsciiParameter(
				key: "Param_NMBTGWPartnumber",
				friendlyname: "EasyConnect Part number",
				tags: new string[] { "Vessel", "Easy Connect", "FirstPage" },
				length: 11));

			Param_NMBTGWSWNumber.AddParameter(new AsciiParameter(
				key: "Param_NMBTGWSWNumber",
				friendlyname: "EasyConnect SW number",
				tags: new string[] { "Vessel", "Easy Connect", "FirstPage" },
				length: 11));

			// The serial number and passkey are Uint32Parameters, built with neither length nor
			// idx, unlike the ASCII part and SW numbers.
			Param_NMBTGWSerialNumber.AddParameter(new Uint32Parameter(
				key: "Param_NMBTGWSerialNumber",
				friendlyname: "EasyConnect Serial number",
				tags: new string[] { "Vessel", "Easy Connect", "FirstPage" }));

			Param_Passkey.AddParameter(new Uint32Parameter(
				key: "Param_Passkey ",
				friendlyname: "EasyConnect Passkey",
				tags: new string[] { "Vessel", "Easy Connect", "FirstPage" }));

			// Each chassis ID and software identifier gets a group of its own, so an Update
			// addressed to one of these indices reaches exactly one parameter's group.
			EVCAbout_ChassiNrPT.AddParameter(Param_ChassiNr_PT);
			EVCAbout_ChassiNrSB.AddParameter(Param_ChassiNr_SB);

			// Software identifiers are attached Port then Starboard for each group. AllParameters
			// still follows ParameterGroups order, not the order of these calls.
			EVCAbout_InfoBCUCSWPT.AddParameter(Param_InfoBCUC_CSW_PT);
			EVCAbout_InfoBCUCSWSB.AddParameter(Param_InfoBCUC_CSW_SB);
			EVCAbout_InfoBCUMSWPT.AddParameter(Param_InfoBCUM_MSW_PT);
			EVCAbout_InfoBCUMSWSB.AddParameter(Param_InfoBCUM_MSW_SB);
			EVCAbout_InfoDisplayCSWPT.AddParameter(Param_InfoDisplay_CSW_PT);
			EVCAbout_InfoDisplayCSWSB.AddParameter(Param_InfoDisplay_CSW_SB);
			EVCAbout_InfoEKSCSWPT.AddParameter(Param_InfoEKS_CSW_PT);
			EVCAbout_InfoEKSCSWSB.AddParameter(Param_InfoEKS_CSW_SB);
			EVCAbout_InfoEngMSWPT.AddParameter(Param_InfoEngM_MSW_PT);
			EVCAbout_InfoEngMSWSB.AddParameter(Param_InfoEngM_MSW_SB);
			EVCAbout_InfoFlexiCSWPT.AddParameter(Param_InfoFlexi_CSW_PT);
			EVCAbout_InfoFlexiCSWSB.AddParameter(Param_InfoFlexi_CSW_SB);
			EVCAbout_InfoG4CSWPT.AddParameter(Param_InfoG4_CSW_PT);
			EVCAbout_InfoG4CSWSB.AddParameter(Param_InfoG4_CSW_SB);
			EVCAbout_InfoHCUMSWPT.AddParameter(Param_InfoHCUM_MSW_PT);
			EVCAbout_InfoHCUMSWSB.AddParameter(Param_InfoHCUM_MSW_SB);
			EVCAbout_InfoICMMSWPT.AddParameter(Param_InfoICM_MSW_PT);
			EVCAbout_InfoICMMSWSB.AddParameter(Param_InfoICM_MSW_SB);
			EVCAbout_InfoMenuCSWPT.AddParameter(Param_InfoMenu_CSW_PT);
			EVCAbout_InfoMenuCSWSB.AddParameter(Param_InfoMenu_CSW_SB);
			EVCAbout_InfoPCUMSWPT.AddParameter(Param_InfoPCUM_MSW_PT);
			EVCAbout_InfoPCUMSWSB.AddParameter(Param_InfoPCUM_MSW_SB);
			EVCAbout_InfoSUSMSWPT.AddParameter(Param_InfoSUSM_MSW_PT);
			EVCAbout_InfoSUSMSWSB.AddParameter(Param_InfoSUSM_MSW_SB);
			EVCAbout_InfoTachoCSWPT.AddParameter(Param_InfoTacho_CSW_PT);
			EVCAbout_InfoTachoCSWSB.AddParameter(Param_InfoTacho_CSW_SB);

			// Get all parameters from each group and add them to a single list...
			foreach (var paramGroup in ParameterGroups)
			{
				// Walks groups in registration order and then each group's own parameter order, so
				// that combined order is the order of AllParameters. A parameter attached to two
				// groups would be added twice, because nothing here checks for duplicates.
				foreach (var param in paramGroup.Parameters)
				{
					AllParameters.Add(param);
				}
			}
		}
		#endregion PARAMETER GROUPS CONSTRUCTOR

		#region FILTERED PARAMETERS LISTS

		/// <summary>
		/// Picks the first-page set for the number of drivelines and sorts it by FriendlyName. As
		/// built here, One gives five entries, Two gives six and None or any other value gives
		/// four.
		/// </summary>
		public List<Parameter> FirstPageParameters(Driveline.NumberOfDriveLines driveLines)
		{
			List<Parameter> ret;
			switch (driveLines)
			{
				case Driveline.NumberOfDriveLines.One:
					// Uses the exclude overload: keep FirstPage, then drop anything tagged
					// Starboard. This leaves the Port chassis ID and the four Easy Connect
					// entries.
					ret = FilteredParameterList(new string[] { "FirstPage" }, new string[] { "Starboard" }).OrderBy(x => x.FriendlyName).ToList();
					break;

				case Driveline.NumberOfDriveLines.Two:
					// Two drivelines keep every FirstPage entry, so both chassis IDs appear, Port
					// first on the name tie.
					ret = FilteredParameterList("FirstPage").OrderBy(x => x.FriendlyName).ToList();
					break;

				case Driveline.NumberOfDriveLines.None:
				// None, and any enum value not matched above, drops both side tags. Only the four
				// side-less Easy Connect entries remain.
				default:
					ret = FilteredParameterList(new string[] { "FirstPage" }, new string[] { "Port", "Starboard" }).OrderBy(x => x.FriendlyName).ToList();
					break;
			}
			return ret;
		}

		/// <summary>
		/// Gathers the distinct tags of the FirstPage parameters, leaving out Vessel and FirstPage.
		/// As built here the result is Easy Connect, Port, Software and Starboard: the Easy Connect
		/// entries add Easy Connect, and the two chassis IDs add their side and Software.
		/// </summary>
		public HashSet<string> TagsForVessel
		{
			get
			{
				HashSet<string> allTags = new HashSet<string>();
				foreach (var p in VesselParameters)
				{
					foreach (var s in p.Tags)
					{
						// The comparison is exact and case-sensitive, so a differently cased tag
						// would not be filtered out.
						if (!s.Equals("Vessel") && !s.Equals("FirstPage"))
						{
							allTags.Add(s);
						}
					}
				}
				return allTags;
			}
		}

		/// <summary>
		/// Gathers the category tags of all Port parameters, leaving out Port and FirstPage. As
		/// built here that gives 13 tags, from Software and Steering Components to Calibration and
		/// General. HashSet enumeration order is not defined, so callers that need an order must
		/// sort.
		/// </summary>
		public HashSet<string> TagsForPort
		{
			get
			{
				HashSet<string> allTags = new HashSet<string>();
				foreach (var p in PortParameters)
				{
					foreach (var s in p.Tags)
					{
						if (!s.Equals("Port") && !s.Equals("FirstPage"))
						{
							allTags.Add(s);
						}
					}
				}
				return allTags;
			}
		}

		/// <summary>
		/// Same as TagsForPort for the Starboard side. Because the two blocks mirror each other, it
		/// yields the same 13 categories.
		/// </summary>
		public HashSet<string> TagsForStarboard
		{
			get
			{
				HashSet<string> allTags = new HashSet<string>();
				foreach (var p in StarboardParameters)
				{
					foreach (var s in p.Tags)
					{
						if (!s.Equals("Starboard") && !s.Equals("FirstPage"))
						{
							allTags.Add(s);
						}
					}
				}
				return allTags;
			}
		}
		// OTHER LISTS

		public List<Parameter> StarboardInstallationParameters
		{
			// Two plain strings bind to the params overload, so a parameter must carry both
			// Starboard and Installation. Unlike the side lists, the result is not sorted and
			// keeps AllParameters order.
			get { return FilteredParameterList("Starboard", "Installation"); }
		}

		#endregion FILTERED PARAMETERS LISTS

		#region FILTERED PARAMETERS FUNCTIONS

		/// <summary>
		/// A parameter passes when the distinct tags it shares with tagFilter number
		/// tagFilter.Length, meaning it carries every filter tag; its extra tags do not matter. For
		/// example, {Port, Software} against the Port chassis ID tags {Port, Software, FirstPage}
		/// gives 2 == 2 and passes, while NumHCU with {Port, Network} gives 1 and fails. An empty
		/// filter passes every parameter. A filter that repeats a tag passes none, because
		/// Intersect yields distinct values.
		/// </summary>
		public List<Parameter> FilteredParameterList(params string[] tagFilter)
		{
			return AllParameters
						.Where(p => p.Tags.Intersect(tagFilter).Count() == tagFilter.Length)
						.ToList(); // Required so that it doesn't re-create using the filter each time.
		}

		// This is the same as above, except we can exclude a certain tag

		public List<Parameter> FilteredParameterList(string[] tagFilter, string[] exclude)
		{
			// Applies the same all-of test, then drops any parameter carrying any excluded tag.
			// For example, FirstPage with exclude {Starboard} keeps the Port chassis ID and
			// removes the Starboard one. An empty exclude array removes nothing.
			// FirstPageParameters reaches this overload by passing two arrays; one array alone
			// binds to the params form.
			return AllParameters
						.Where(p => p.Tags.Intersect(tagFilter).Count() == tagFilter.Length)
						.Where(p => exclude.All(c => !p.Tags.Contains(c)))
						.ToList(); // Required so that it doesn't re-create using the filter each time.
		}

		#endregion  FILTERED PARAMETERS FUNCTIONS

		#region UPDATES

		/// <summary>
		/// Expects at least two bytes: the family, the index, then the payload. Fewer throws
		/// IndexOutOfRangeException before anything changes or the event fires. drivelineSide
		/// defaults to Port and is only forwarded to the group.
		/// </summary>
		public void Update(byte[] bytes, Dongle.DrivelineSide drivelineSide = Dongle.DrivelineSide.Port)
		{
			// A cast to an enum does not check that the value is defined, so an unknown family
			// byte goes on and simply matches no group.
			ParameterFamily family = (ParameterFamily)bytes[0];
			byte index = bytes[1];
			// Skip(2).ToArray gives the payload as a new array. With exactly two input bytes it is
			// empty, and the gateway branch below then throws on dataBytes[0], but only for the
			// two gateway indices.
			var dataBytes = bytes.Skip(2).ToArray();

			#region EasyConnect enabled

			// Only the Internal family is intercepted here. The intercept runs in addition to the
			// routing loop below, so the SetMLTx or SetNMEATx group still receives the same
			// payload afterwards.
			if (family == ParameterFamily.Internal)
			{
				if (index == Param_SetMLTx.GroupIndex || index == Param_SetNMEATx.GroupIndex)
				{
					// Only a first byte of exactly 1 counts as enabled; 0, 2 or 0xFF all read as
					// disabled. For example, index 0x05 with payload {0x01} sets EVCGatewayEnabled
					// to true, and payload {0x02} sets it to false.
					bool enabled = dataBytes[0] == 1;
					if (index == Param_SetMLTx.GroupIndex)
					{
						// With no active boat, the flag is not stored anywhere, but group routing
						// and the event still go ahead.
						if (UserSettings.ActiveBoat != null)
						{
							UserSettings.ActiveBoat.EVCGatewayEnabled = enabled;
						}
					}
					else if (index == Param_SetNMEATx.GroupIndex)
					{
						// Index 0x04 sets the NMEA 2000 gateway flag by the same rule, with the
						// same null check on the active boat.
						if (UserSettings.ActiveBoat != null)
						{
							UserSettings.ActiveBoat.NMEA2000GatewayEnabled = enabled;
						}
					}
				}
			}
			#endregion             

			// Checks every group instead of stopping at the first match. With the unique family
			// and index pairs built here, at most one group is updated. If none matches, the
			// message has no effect apart from the event.
			foreach (ParameterGroup paramGroup in ParameterGroups)
			{
				if ((paramGroup.Family == family) && (paramGroup.GroupIndex == index))
				{
					// Passes drivelineSide through unchanged. This method itself chooses between
					// the Port and Starboard groups only by the family byte.
					paramGroup.Update(drivelineSide, dataBytes);
				}
			}
			// The null-conditional call skips the invocation when there are no subscribers. It is
			// reached even when no group matched or no active boat was set.
			ParameterWasUpdated?.Invoke(this, EventArgs.Empty);
		}

		#endregion Updates
	}
}
