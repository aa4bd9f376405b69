#pragma warning disable 1591

namespace SelneVio.Android
{
	public partial class Resource
	{
		
		public partial class Id
		{
			
			public const int ALT = 2131623997;
			
			public const int BottomRightGaugeStartGuideLine = 2131624328;
			
			public const int CTRL = 2131623998;
			
			public const int FUNCTION = 2131623999;
			
			public const int List = 2131624151;
			
			public const int LocalWebView = 2131624131;
			
			public const int META = 2131624000;
			
			public const int SHIFT = 2131624001;
			
			public const int SYM = 2131624002;
			
			public const int _list_journey_date = 2131624478;
			
			public const int action0 = 2131624490;
			
			public const int action_bar = 2131624089;
			
			public const int action_bar_activity_content = 2131623937;
			
			public const int action_bar_container = 2131624088;
			
			public const int action_bar_root = 2131624084;
			
			public const int action_bar_spinner = 2131623938;
			
			public const int action_bar_subtitle = 2131624057;
			
			public const int action_bar_title = 2131624056;
			
			public const int action_container = 2131624487;
			
			public const int action_context_bar = 2131624090;
			
			public const int action_divider = 2131624494;
			
			public const int action_image = 2131624488;
			
			public const int action_menu_divider = 2131623939;
			
			public const int action_menu_presenter = 2131623940;
			
			public const int action_mode_bar = 2131624086;
			
			public const int action_mode_bar_stub = 2131624085;
			
			public const int action_mode_close_button = 2131624058;
			
			public const int action_text = 2131624489;
			
			public const int actions = 2131624503;
			
			public const int activity_chooser_view_content = 2131624059;
			
			public const int activity_edit_screenshot = 2131624193;
			
			public const int activity_main_rel = 2131624251;
			
			public const int activity_main_rel_cap = 2131624361;
			
			public const int activity_main_rel_home = 2131624449;
			
			public const int add = 2131623991;
			
			public const int add_boat_image = 2131624107;
			
			public const int add_vessel_add_photo = 2131624108;
			
			public const int add_vessel_boat_name = 2131624187;
			
			public const int add_vessel_boat_title = 2131624110;
			
			public const int add_vessel_fab = 2131624455;
			
			public const int add_vessel_view = 2131624104;
			
			public const int adjust_height = 2131623970;
			
			public const int adjust_width = 2131623971;
			
			public const int alertTitle = 2131624077;
			
			public const int all = 2131624028;
			
			public const int all_parameters = 2131624276;
			
			public const int always = 2131624003;
			
			public const int async = 2131624039;
			
			public const int auto = 2131623975;
			
			public const int average_fuel_economy = 2131624572;
			
			public const int average_fuel_rate = 2131624579;
			
			public const int bar_menu_save = 2131624587;
			
			public const int bar_menu_share = 2131624586;
			
			public const int basic = 2131624037;
			
			public const int beginning = 2131623994;
			
			public const int ble_device_list = 2131624126;
			
			public const int ble_device_list_id = 2131624460;
			
			public const int ble_device_list_name = 2131624459;
			
			public const int ble_device_port_value = 2131624269;
			
			public const int ble_device_row = 2131624113;
			
			public const int ble_device_row_port = 2131624267;
			
			public const int ble_device_text = 2131624115;
			
			public const int ble_status = 2131624242;
			
			public const int ble_status_image = 2131624244;
			
			public const int ble_status_text = 2131624245;
			
			public const int blockerLevelGroup = 2131624241;
			
			public const int blocking = 2131624040;
			
			public const int blue = 2131624198;
			
			public const int boatInfoList = 2131624192;
			
			public const int boat_details = 2131624528;
			
			public const int boat_details_title = 2131624274;
			
			public const int boat_details_title_row = 2131624273;
			
			public const int boat_image_placeholder = 2131624106;
			
			public const int boat_info = 2131624526;
			
			public const int boat_info_grp = 2131624527;
			
			public const int boat_list_boat_name = 2131624461;
			
			public const int boat_list_boat_selected = 2131624462;
			
			public const int boat_name_edit = 2131624112;
			
			public const int boat_name_row = 2131624111;
			
			public const int bottom = 2131624008;
			
			public const int bottomLeftGaugeEndGuideLine = 2131624316;
			
			public const int bottomLeftGaugeStartGuideLine = 2131624317;
			
			public const int bottomPanel = 2131624196;
			
			public const int bottomRightGaugeEndGuideLine = 2131624324;
			
			public const int bottom_nav_dashboard_captain = 2131624548;
			
			public const int bottom_nav_dashboard_home = 2131624549;
			
			public const int bottom_nav_map_captain = 2131624545;
			
			public const int bottom_nav_map_home = 2131624550;
			
			public const int bottom_nav_my_journeys_home = 2131624551;
			
			public const int bottom_nav_my_view_captain = 2131624544;
			
			public const int bottom_nav_status_captain = 2131624547;
			
			public const int bottom_nav_status_home = 2131624552;
			
			public const int bottom_nav_trip_captain = 2131624546;
			
			public const int bottom_navigation = 2131624253;
			
			public const int bottom_navigation_cap = 2131624364;
			
			public const int bottom_navigation_home = 2131624451;
			
			public const int btnInstallUpdate = 2131624179;
			
			public const int btn_all_journeys = 2131624428;
			
			public const int obviren_invisible_view = 2131623964;
			
			public const int buttonPanel = 2131624065;
			
			public const int cancel_action = 2131624491;
			
			public const int cancel_crop = 2131624128;
			
			public const int captain_info_active_alerts_tv = 2131624291;
			
			public const int captain_info_main_tv = 2131624290;
			
			public const int captain_info_title = 2131624292;
			
			public const int captain_info_view = 2131624289;
			
			public const int captain_map_main_fl = 2131624283;
			
			public const int captain_map_title = 2131624285;
			
			public const int captain_map_view = 2131624284;
			
			public const int captain_status_list = 2131624344;
			
			public const int captain_trip_computer_title = 2131624288;
			
			public const int captain_trip_container = 2131624345;
			
			public const int captain_view = 2131624520;
			
			public const int captain_view_grp = 2131624521;
			
			public const int center = 2131624015;
			
			public const int center_horizontal = 2131624016;
			
			public const int center_icon_unit = 2131624469;
			
			public const int center_vertical = 2131624017;
			
			public const int chains = 2131624038;
			
			public const int checkbox = 2131624080;
			
			public const int chronometer = 2131624499;
			
			public const int circle = 2131624043;
			
			public const int circle_square = 2131624044;
			
			public const int clear = 2131624202;
			
			public const int clip_horizontal = 2131624024;
			
			public const int clip_vertical = 2131624025;
			
			public const int collapseActionView = 2131624004;
			
			public const int colorsGroup = 2131624197;
			
			public const int communicate_title = 2131624514;
			
			public const int compass_container = 2131624365;
			
			public const int compass_main_view = 2131624366;
			
			public const int compass_needle_view = 2131624367;
			
			public const int connected_view = 2131624340;
			
			public const int container = 2131624203;
			
			public const int container_bottom_left = 2131624353;
			
			public const int container_bottom_right = 2131624357;
			
			public const int container_top_center = 2131624351;
			
			public const int container_top_left = 2131624358;
			
			public const int container_top_right = 2131624348;
			
			public const int contentContainer = 2131624207;
			
			public const int contentFragment = 2131624205;
			
			public const int contentPanel = 2131624068;
			
			public const int content_frame = 2131624252;
			
			public const int content_frame_compass = 2131624362;
			
			public const int continueButton = 2131624234;
			
			public const int coolant_temp = 2131624561;
			
			public const int coordinator = 2131624256;
			
			public const int coordinatorLayout = 2131624159;
			
			public const int criticalLevelGroup = 2131624240;
			
			public const int cropImageView = 2131624127;
			
			public const int custom = 2131624045;
			
			public const int customPanel = 2131624074;
			
			public const int dark = 2131623976;
			
			public const int dashboard_captain_view = 2131624540;
			
			public const int dashboard_home_view = 2131624516;
			
			public const int date = 2131624226;
			
			public const int dealer = 2131624529;
			
			public const int dealer_email_edit = 2131624123;
			
			public const int dealer_info_row = 2131624122;
			
			public const int debug = 2131624541;
			
			public const int debugText = 2131624133;
			
			public const int debug_grp = 2131624542;
			
			public const int debug_menu = 2131624543;
			
			public const int debug_notifier = 2131624185;
			
			public const int decor_content_parent = 2131624087;
			
			public const int default_activity_button = 2131624062;
			
			public const int delimiter = 2131624224;
			
			public const int depth = 2131624565;
			
			public const int description = 2131624208;
			
			public const int design_bottom_sheet = 2131624258;
			
			public const int design_menu_item_action_area = 2131624265;
			
			public const int design_menu_item_action_area_stub = 2131624264;
			
			public const int design_menu_item_text = 2131624263;
			
			public const int design_navigation_view = 2131624262;
			
			public const int details_boat_name_edit = 2131624188;
			
			public const int details_map_frame = 2131624149;
			
			public const int disableHome = 2131623980;
			
			public const int disclaimerText = 2131624180;
			
			public const int distance_to_empty = 2131624573;
			
			public const int distance_unit = 2131624532;
			
			public const int divider = 2131624143;
			
			public const int donge_pin_port_row = 2131624117;
			
			public const int dot_port = 2131624390;
			
			public const int dot_starboard = 2131624391;
			
			public const int drawer_layout = 2131624160;
			
			public const int drawingView = 2131624195;
			
			public const int editContainer = 2131624230;
			
			public const int editScreenshot = 2131624214;
			
			public const int edit_query = 2131624091;
			
			public const int email = 2131624216;
			
			public const int end = 2131623995;
			
			public const int end_padder = 2131624505;
			
			public const int engine_fuel_divider = 2131624437;
			
			public const int engine_hours_divider = 2131624442;
			
			public const int engine_hours_timestamp = 2131624141;
			
			public const int engine_hours_vertical_guideline_1 = 2131624438;
			
			public const int engine_speed = 2131624558;
			
			public const int enterAlways = 2131624010;
			
			public const int enterAlwaysCollapsed = 2131624011;
			
			public const int errorContainer = 2131624221;
			
			public const int errorInfo = 2131624223;
			
			public const int error_text = 2131624109;
			
			public const int evc_gateway = 2131624537;
			
			public const int evc_status = 2131624243;
			
			public const int evc_status_image = 2131624247;
			
			public const int evc_status_text = 2131624248;
			
			public const int exitUntilCollapsed = 2131624012;
			
			public const int expand_activities_button = 2131624060;
			
			public const int expanded_menu = 2131624079;
			
			public const int faq = 2131624539;
			
			public const int faq_webview = 2131624369;
			
			public const int fill = 2131624026;
			
			public const int fill_horizontal = 2131624027;
			
			public const int fill_vertical = 2131624018;
			
			public const int find_dealer_link = 2131624368;
			
			public const int fit_image = 2131624046;
			
			public const int fiveSegments = 2131624378;
			
			public const int @fixed = 2131624030;
			
			public const int forever = 2131624041;
			
			public const int fr_home_journeys_recyclerview = 2131624445;
			
			public const int free = 2131624047;
			
			public const int fuel = 2131624559;
			
			public const int fuel_circle_tank_indicator_bottom = 2131624377;
			
			public const int fuel_circle_tank_indicator_top = 2131624371;
			
			public const int fuel_economy = 2131624574;
			
			public const int fuel_icon = 2131624370;
			
			public const int fuel_level_vertical_guideline_1 = 2131624433;
			
			public const int fuel_progress_bar_bottom = 2131624376;
			
			public const int fuel_progress_bar_top = 2131624372;
			
			public const int fuel_rate = 2131624578;
			
			public const int fuel_used = 2131624577;
			
			public const int gauge00_container = 2131624298;
			
			public const int gauge01_container = 2131624301;
			
			public const int gauge10_container = 2131624311;
			
			public const int gauge11_container = 2131624310;
			
			public const int gauge12_container = 2131624305;
			
			public const int gauge20_container = 2131624306;
			
			public const int gauge21_container = 2131624302;
			
			public const int gaugeTitle = 2131624408;
			
			public const int gaugeUnit = 2131624398;
			
			public const int gauge_background = 2131624380;
			
			public const int gauge_center = 2131624384;
			
			public const int gauge_icon = 2131624383;
			
			public const int gauge_list = 2131624399;
			
			public const int gauge_list_center_icon = 2131624470;
			
			public const int gauge_list_center_unit = 2131624471;
			
			public const int gauge_list_left_icon = 2131624467;
			
			public const int gauge_list_left_unit = 2131624468;
			
			public const int gauge_text_container = 2131624407;
			
			public const int gauge_types_all = 2131624557;
			
			public const int gauge_types_five_segments = 2131624568;
			
			public const int gauge_types_six_segments = 2131624569;
			
			public const int gauge_types_text = 2131624570;
			
			public const int gauge_types_trip = 2131624571;
			
			public const int ghost_view = 2131623946;
			
			public const int google_map_frame = 2131624413;
			
			public const int gradient_bg = 2131624379;
			
			public const int green = 2131624201;
			
			public const int group_engine_fuel = 2131624443;
			
			public const int group_engine_hours = 2131624444;
			
			public const int guideline = 2131624346;
			
			public const int guideline10 = 2131624356;
			
			public const int guideline11 = 2131624354;
			
			public const int guideline12 = 2131624355;
			
			public const int guideline13 = 2131624410;
			
			public const int guideline14 = 2131624409;
			
			public const int guideline15 = 2131624352;
			
			public const int guideline16 = 2131624314;
			
			public const int guideline17 = 2131624325;
			
			public const int guideline18 = 2131624359;
			
			public const int guideline19 = 2131624360;
			
			public const int guideline2 = 2131624347;
			
			public const int guideline20 = 2131624315;
			
			public const int guideline21 = 2131624332;
			
			public const int guideline22 = 2131624331;
			
			public const int guideline23 = 2131624374;
			
			public const int guideline24 = 2131624333;
			
			public const int guideline25 = 2131624330;
			
			public const int guideline26 = 2131624329;
			
			public const int guideline28 = 2131624337;
			
			public const int guideline29 = 2131624336;
			
			public const int guideline3 = 2131624307;
			
			public const int guideline4 = 2131624304;
			
			public const int guideline5 = 2131624300;
			
			public const int guideline6 = 2131624312;
			
			public const int guideline7 = 2131624309;
			
			public const int guideline8 = 2131624349;
			
			public const int guideline9 = 2131624350;
			
			public const int guideline_horizontal = 2131624277;
			
			public const int guideline_horizontal_1 = 2131624140;
			
			public const int guideline_horizontal_2 = 2131624414;
			
			public const int guideline_horizontal_3 = 2131624426;
			
			public const int guideline_horizontal_4 = 2131624427;
			
			public const int guideline_horizontal_half = 2131624293;
			
			public const int guideline_horizontal_lower = 2131624294;
			
			public const int guideline_vertical = 2131624278;
			
			public const int guideline_vertical_1 = 2131624138;
			
			public const int guideline_vertical_2 = 2131624139;
			
			public const int guideline_vertical_left_half = 2131624295;
			
			public const int guideline_vertical_right_half = 2131624296;
			
			public const int heading_compass = 2131624535;
			
			public const int highLevelGroup = 2131624239;
			
			public const int hlTopBar = 2131624486;
			
			public const int home = 2131623941;
			
			public const int homeAsUp = 2131623981;
			
			public const int home_dashboard_user_image = 2131624415;
			
			public const int home_status_list = 2131624448;
			
			public const int home_view_grp = 2131624515;
			
			public const int horizontal_separator = 2131624418;
			
			public const int hybrid = 2131623965;
			
			public const int icon = 2131624064;
			
			public const int icon_group = 2131624504;
			
			public const int icon_only = 2131623972;
			
			public const int ifRoom = 2131624005;
			
			public const int image = 2131624061;
			
			public const int imageContainer = 2131624194;
			
			public const int imageView = 2131624338;
			
			public const int info = 2131624500;
			
			public const int inputEdit = 2131624231;
			
			public const int installation_type_arrow = 2131624120;
			
			public const int installation_type_list = 2131624147;
			
			public const int installation_type_row = 2131624119;
			
			public const int installation_type_text = 2131624121;
			
			public const int issueTypesPanel = 2131624236;
			
			public const int italic = 2131624042;
			
			public const int item_text = 2131624479;
			
			public const int item_touch_helper_previous_elevation = 2131623936;
			
			public const int iv_disclosure_icon = 2131624116;
			
			public const int iv_engine_fuel = 2131624434;
			
			public const int iv_engine_hours = 2131624439;
			
			public const int iv_journey = 2131624475;
			
			public const int journey_container = 2131624429;
			
			public const int journey_details_date = 2131624154;
			
			public const int journey_details_distance = 2131624155;
			
			public const int journey_details_end_time = 2131624157;
			
			public const int journey_details_name = 2131624153;
			
			public const int journey_details_start_time = 2131624156;
			
			public const int journey_details_toolbar = 2131624148;
			
			public const int journey_details_total_time = 2131624158;
			
			public const int largeLabel = 2131624255;
			
			public const int left = 2131624019;
			
			public const int left_icon_unit = 2131624466;
			
			public const int left_value = 2131624465;
			
			public const int legalText = 2131624452;
			
			public const int legal_info = 2131624538;
			
			public const int light = 2131623977;
			
			public const int linProgressBarContainer = 2131624173;
			
			public const int lin_status_captain_interface_software_container = 2131624342;
			
			public const int line1 = 2131623959;
			
			public const int line3 = 2131623960;
			
			public const int linearLayout = 2131624164;
			
			public const int linearLayoutMain = 2131624161;
			
			public const int linearLayoutTest = 2131624275;
			
			public const int linear_layout_journey_details_container = 2131624152;
			
			public const int list = 2131624229;
			
			public const int listMode = 2131623978;
			
			public const int listParent = 2131624458;
			
			public const int list_item = 2131624063;
			
			public const int list_journey_name = 2131624477;
			
			public const int ll_info_journey = 2131624476;
			
			public const int ll_single_setup_engine_fuel = 2131624425;
			
			public const int ll_single_setup_engine_hours = 2131624424;
			
			public const int ll_twin_setup_engine_fuel = 2131624422;
			
			public const int ll_twin_setup_engine_hours = 2131624419;
			
			public const int loadingContainer = 2131624219;
			
			public const int loadingLabel = 2131624220;
			
			public const int long_detailed_text = 2131624142;
			
			public const int long_fault_code_definition = 2131624144;
			
			public const int lowLevelGroup = 2131624237;
			
			public const int map_captain_view = 2131624523;
			
			public const int map_frame = 2131624447;
			
			public const int map_home_view = 2131624517;
			
			public const int masked = 2131624513;
			
			public const int media_actions = 2131624493;
			
			public const int merge_journey_item = 2131624554;
			
			public const int message = 2131624511;
			
			public const int middle = 2131623996;
			
			public const int middleCenterGaugeEndGuideLine = 2131624322;
			
			public const int middleCenterGaugeStartGuideLine = 2131624323;
			
			public const int middleLeftGaugeEndGuideLine = 2131624327;
			
			public const int middleLeftGaugeStartGuideLine = 2131624326;
			
			public const int middleLevelGroup = 2131624238;
			
			public const int middleRightGaugeEndGuideLine = 2131624320;
			
			public const int middleRightGaugeStartGuideLine = 2131624319;
			
			public const int mini = 2131624029;
			
			public const int multiple_engine_fuel = 2131624436;
			
			public const int multiple_engine_hours = 2131624441;
			
			public const int multiply = 2131623986;
			
			public const int my_journeys = 2131624518;
			
			public const int my_toolbar = 2131624508;
			
			public const int my_vessels_btn = 2131624485;
			
			public const int my_vessels_cab = 2131624553;
			
			public const int my_vessels_cab_delete = 2131624556;
			
			public const int my_vessels_cab_select_all = 2131624555;
			
			public const int my_vessels_view = 2131624453;
			
			public const int my_view = 2131624522;
			
			public const int my_view_container = 2131624297;
			
			public const int my_view_fuel = 2131624281;
			
			public const int my_view_main_fl = 2131624280;
			
			public const int my_view_title = 2131624282;
			
			public const int my_view_view = 2131624279;
			
			public const int nav_header_image = 2131624484;
			
			public const int nav_view = 2131624163;
			
			public const int navigation_header_container = 2131624261;
			
			public const int needle_black = 2131624388;
			
			public const int needle_center = 2131624385;
			
			public const int needle_green = 2131624386;
			
			public const int needle_red = 2131624387;
			
			public const int negativeButton = 2131624210;
			
			public const int never = 2131624006;
			
			public const int never_show_again_button = 2131624184;
			
			public const int nmea_gateway = 2131624536;
			
			public const int nmea_status = 2131624246;
			
			public const int nmea_status_image = 2131624249;
			
			public const int nmea_status_text = 2131624250;
			
			public const int none = 2131623966;
			
			public const int normal = 2131623967;
			
			public const int not_connected_error_message_view = 2131624334;
			
			public const int not_show = 2131624053;
			
			public const int notification_background = 2131624502;
			
			public const int notification_main_column = 2131624496;
			
			public const int notification_main_column_container = 2131624495;
			
			public const int oil_pressure = 2131624560;
			
			public const int ok_button = 2131624183;
			
			public const int open_in_browser = 2131624589;
			
			public const int overall_unit = 2131624533;
			
			public const int packed = 2131624035;
			
			public const int pager = 2131624135;
			
			public const int parallax = 2131624022;
			
			public const int parameter_list = 2131624456;
			
			public const int parameter_name = 2131624463;
			
			public const int parameter_value = 2131624464;
			
			public const int parent = 2131624032;
			
			public const int parentPanel = 2131624067;
			
			public const int parent_matrix = 2131623947;
			
			public const int cynerio_logo_nav_header = 2131624483;
			
			public const int pin = 2131624023;
			
			public const int popupDescription = 2131624507;
			
			public const int popupTitle = 2131624506;
			
			public const int portArrow = 2131624411;
			
			public const int port_engine_fuel = 2131624421;
			
			public const int port_engine_hours = 2131624417;
			
			public const int port_pin_edit = 2131624118;
			
			public const int positiveButton = 2131624209;
			
			public const int power_trim = 2131624562;
			
			public const int power_trim_relative = 2131624563;
			
			public const int progressBar = 2131624174;
			
			public const int progress_bar = 2131624446;
			
			public const int progress_circular = 2131623942;
			
			public const int progress_horizontal = 2131623943;
			
			public const int progress_tv_bottom = 2131624375;
			
			public const int progress_tv_top = 2131624373;
			
			public const int radio = 2131624082;
			
			public const int ratio_16_9 = 2131624048;
			
			public const int ratio_3_4 = 2131624049;
			
			public const int ratio_4_3 = 2131624050;
			
			public const int ratio_9_16 = 2131624051;
			
			public const int red = 2131624199;
			
			public const int refresher = 2131624125;
			
			public const int reload = 2131624588;
			
			public const int removeScreenshot = 2131624215;
			
			public const int requestEmailContainer = 2131624204;
			
			public const int requestEmailLabel = 2131624233;
			
			public const int retry = 2131624222;
			
			public const int right = 2131624020;
			
			public const int right_icon = 2131624501;
			
			public const int right_side = 2131624497;
			
			public const int right_value = 2131624472;
			
			public const int row1_guidline = 2131624299;
			
			public const int row2_guideline = 2131624308;
			
			public const int row3_guideline = 2131624303;
			
			public const int rowBottomGaugesTopGuideLine = 2131624318;
			
			public const int rowMiddleGaugesTopGuideLine = 2131624321;
			
			public const int rowTopGaugesBottomGuideLine = 2131624313;
			
			public const int rpmMultiplierText = 2131624403;
			
			public const int rpm_text = 2131624389;
			
			public const int rpm_text_port = 2131624392;
			
			public const int rpm_text_starboard = 2131624393;
			
			public const int rudder_angle = 2131624567;
			
			public const int rudder_arrow_port = 2131624473;
			
			public const int rudder_arrow_starboard = 2131624474;
			
			public const int satellite = 2131623968;
			
			public const int save_crop = 2131624129;
			
			public const int save_dealer_email = 2131624585;
			
			public const int save_edited_boat = 2131624583;
			
			public const int save_image_matrix = 2131623948;
			
			public const int save_non_transition_alpha = 2131623949;
			
			public const int save_scale_type = 2131623950;
			
			public const int save_vessel_btn = 2131624582;
			
			public const int screen = 2131623987;
			
			public const int screenshot = 2131624213;
			
			public const int screenshotContainer = 2131624212;
			
			public const int scroll = 2131624013;
			
			public const int scrollIndicatorDown = 2131624073;
			
			public const int scrollIndicatorUp = 2131624069;
			
			public const int scrollView = 2131624070;
			
			public const int scrollable = 2131624031;
			
			public const int search_badge = 2131624093;
			
			public const int search_bar = 2131624092;
			
			public const int search_button = 2131624094;
			
			public const int search_close_btn = 2131624099;
			
			public const int search_edit_frame = 2131624095;
			
			public const int search_go_btn = 2131624101;
			
			public const int search_mag_icon = 2131624096;
			
			public const int search_plate = 2131624097;
			
			public const int search_src_text = 2131624098;
			
			public const int search_voice_btn = 2131624102;
			
			public const int select_dialog_listview = 2131624103;
			
			public const int sendButton = 2131624232;
			
			public const int send_email = 2131624145;
			
			public const int sentIcon = 2131624228;
			
			public const int settings = 2131624530;
			
			public const int settings_grp = 2131624531;
			
			public const int shortcut = 2131624081;
			
			public const int showCustom = 2131623982;
			
			public const int showHome = 2131623983;
			
			public const int showTitle = 2131623984;
			
			public const int show_always = 2131624054;
			
			public const int show_home_status_btn = 2131624339;
			
			public const int show_on_touch = 2131624055;
			
			public const int single_engine_fuel = 2131624435;
			
			public const int single_engine_hours = 2131624440;
			
			public const int sixSegments = 2131624401;
			
			public const int skipButton = 2131624235;
			
			public const int smallLabel = 2131624254;
			
			public const int snackbar_action = 2131624260;
			
			public const int snackbar_text = 2131624259;
			
			public const int snailtrail_toggle_btn = 2131624584;
			
			public const int snap = 2131624014;
			
			public const int software_update_arrow = 2131624272;
			
			public const int software_update_container = 2131624270;
			
			public const int software_update_version_number = 2131624271;
			
			public const int spacer = 2131624066;
			
			public const int speed = 2131624566;
			
			public const int speed_unit = 2131624534;
			
			public const int splash_logo = 2131624182;
			
			public const int splash_verions_nr = 2131624181;
			
			public const int split_action_bar = 2131623944;
			
			public const int spread = 2131624033;
			
			public const int spread_inside = 2131624036;
			
			public const int square = 2131624052;
			
			public const int src_atop = 2131623988;
			
			public const int src_in = 2131623989;
			
			public const int src_over = 2131623990;
			
			public const int standard = 2131623973;
			
			public const int starboardArrow = 2131624412;
			
			public const int starboard_engine_fuel = 2131624423;
			
			public const int starboard_engine_hours = 2131624420;
			
			public const int start = 2131624021;
			
			public const int status_arrow = 2131624457;
			
			public const int status_bar_latest_event_content = 2131624492;
			
			public const int status_captain_view = 2131624525;
			
			public const int status_delete = 2131624580;
			
			public const int status_details_toolbar = 2131624136;
			
			public const int status_home_view = 2131624519;
			
			public const int status_mail = 2131624581;
			
			public const int submenuarrow = 2131624083;
			
			public const int submit_area = 2131624100;
			
			public const int subtitle = 2131624218;
			
			public const int summary = 2131624211;
			
			public const int tabMode = 2131623979;
			
			public const int terrain = 2131623969;
			
			public const int text = 2131623961;
			
			public const int text2 = 2131623962;
			
			public const int textContainer = 2131624227;
			
			public const int textSpacerNoButtons = 2131624072;
			
			public const int textSpacerNoTitle = 2131624071;
			
			public const int textView = 2131624335;
			
			public const int text_input_password_toggle = 2131624266;
			
			public const int text_value_port = 2131624404;
			
			public const int text_value_starboard = 2131624406;
			
			public const int textinput_counter = 2131623956;
			
			public const int textinput_error = 2131623957;
			
			public const int time = 2131624498;
			
			public const int time_to_empty = 2131624575;
			
			public const int title = 2131623963;
			
			public const int titleDividerNoCustom = 2131624078;
			
			public const int title_template = 2131624076;
			
			public const int toolBarAddVessel = 2131624105;
			
			public const int toolBarBleDeviceList = 2131624124;
			
			public const int toolBarDebug = 2131624132;
			
			public const int toolBarEvcAbout = 2131624134;
			
			public const int toolBarInstallationTypeList = 2131624146;
			
			public const int toolBarVesselDetails = 2131624186;
			
			public const int toolbarDealerWebView = 2131624130;
			
			public const int toolbarMain = 2131624162;
			
			public const int toolbar_logo = 2131624509;
			
			public const int toolbar_over_the_air = 2131624165;
			
			public const int toolbar_title = 2131624510;
			
			public const int top = 2131624009;
			
			public const int topLevelContainer = 2131624206;
			
			public const int topPanel = 2131624075;
			
			public const int touch_outside = 2131624257;
			
			public const int transition_current_scene = 2131623951;
			
			public const int transition_layout_save = 2131623952;
			
			public const int transition_position = 2131623953;
			
			public const int transition_scene_layoutid_cache = 2131623954;
			
			public const int transition_transform = 2131623955;
			
			public const int trip_computer = 2131624524;
			
			public const int trip_computer_main_fl = 2131624287;
			
			public const int trip_computer_view = 2131624286;
			
			public const int trip_distance = 2131624576;
			
			public const int trip_icon = 2131624480;
			
			public const int trip_list_view = 2131624400;
			
			public const int trip_unit = 2131624481;
			
			public const int trip_value = 2131624482;
			
			public const int tvNewVersionNumber = 2131624170;
			
			public const int tvPerformUpdateSection = 2131624176;
			
			public const int tvStatusLabel = 2131624175;
			
			public const int tvUpdateDescription = 2131624171;
			
			public const int tvUpdateDetails = 2131624166;
			
			public const int tv_easy_connect_interface = 2131624114;
			
			public const int tv_easy_connect_interface_port_description = 2131624268;
			
			public const int tv_home_dashboard_boat_name = 2131624416;
			
			public const int tv_journey_date = 2131624431;
			
			public const int tv_journey_details_toolbar_title = 2131624150;
			
			public const int tv_journey_name = 2131624430;
			
			public const int tv_my_vessel = 2131624432;
			
			public const int tv_status_detailed_toolbar_title = 2131624137;
			
			public const int twin_divider = 2131624405;
			
			public const int txt_status_captain_dongle_update_header = 2131624341;
			
			public const int txt_status_captain_dongle_update_value = 2131624343;
			
			public const int uniform = 2131623992;
			
			public const int up = 2131623945;
			
			public const int useLogo = 2131623985;
			
			public const int val_0 = 2131624394;
			
			public const int val_1 = 2131624382;
			
			public const int val_2 = 2131624395;
			
			public const int val_3 = 2131624396;
			
			public const int val_4 = 2131624381;
			
			public const int val_5 = 2131624397;
			
			public const int val_6 = 2131624402;
			
			public const int version = 2131624217;
			
			public const int versionChangedInfo = 2131624225;
			
			public const int vessel_details_dongle_guid = 2131624190;
			
			public const int vessel_details_dongle_title = 2131624189;
			
			public const int vessel_details_title = 2131624191;
			
			public const int vessel_list = 2131624454;
			
			public const int viewHorizontalDividerBottomInstallUpdate = 2131624178;
			
			public const int viewHorizontalDividerBottomNewVersionNumber = 2131624169;
			
			public const int viewHorizontalDividerBottomPerformUpdate = 2131624177;
			
			public const int viewHorizontalDividerBottomProgressBar = 2131624168;
			
			public const int viewHorizontalDividerBottomUpdateDescription = 2131624172;
			
			public const int viewHorizontalDividerBottomUpdateDetails = 2131624167;
			
			public const int view_offset_helper = 2131623958;
			
			public const int viewpager_captain = 2131624363;
			
			public const int viewpager_home = 2131624450;
			
			public const int visible = 2131624512;
			
			public const int voltage = 2131624564;
			
			public const int wide = 2131623974;
			
			public const int withText = 2131624007;
			
			public const int wrap = 2131624034;
			
			public const int wrap_content = 2131623993;
			
			public const int yellow = 2131624200;
			
			public const int AllParamLink = 2131624590;
			
			public const int BoatNotification = 2131624591;
			
			public const int EasyConnectDevicelistRefresher = 2131624592;
			
			public const int EasyConnectDevicetoolbar = 2131624593;
			
			public const int _bleContainer = 2131624595;
			
			public const int _bleContainerAlternative = 2131624596;
			
			public const int _boatNameSettings = 2131624597;
			
			public const int _dongleID = 2131624598;
			
			public const int _listViewVesselDetails = 2131624599;
			
			public const int _popupDescription = 2131624600;
			
			public const int _popupTitle = 2131624601;
			
			public const int _progressBar = 2131624602;
			
			public const int _textViewTopRightCorner = 2131624603;
			
			public const int accessMyVesselsButton = 2131624604;
			
			public const int actionButton = 2131624605;
			
			public const int action_composeEmail = 2131624606;
			
			public const int action_delete = 2131624607;
			
			public const int action_external_webview = 2131624608;
			
			public const int action_gauge_type_batery = 2131624609;
			
			public const int action_gauge_type_depth = 2131624610;
			
			public const int action_gauge_type_engine_angle = 2131624611;
			
			public const int action_gauge_type_trim_angle = 2131624612;
			
			public const int action_merge = 2131624613;
			
			public const int action_refresh = 2131624614;
			
			public const int action_select_all = 2131624615;
			
			public const int addPhotoText = 2131624616;
			
			public const int add_boat_toolbar = 2131624617;
			
			public const int allJourneys = 2131624620;
			
			public const int availableVersion = 2131624621;
			
			public const int bg = 2131624622;
			
			public const int bleDevText = 2131624623;
			
			public const int bleWrapper = 2131624624;
			
			public const int bluetoothStatus = 2131624625;
			
			public const int boardAndVersionFragmentPort = 2131624626;
			
			public const int boatDetailsListlinearLayout = 2131624627;
			
			public const int boatImage = 2131624628;
			
			public const int boatName = 2131624629;
			
			public const int boat_details_save = 2131624630;
			
			public const int boat_placeholder = 2131624631;
			
			public const int btn_apply = 2131624632;
			
			public const int btn_cancel = 2131624633;
			
			public const int btn_showHomeMap = 2131624634;
			
			public const int captain_frag_gauge_center = 2131624635;
			
			public const int captain_frag_gauge_list = 2131624636;
			
			public const int captain_frag_gauge_textsect_bottomleft = 2131624637;
			
			public const int captain_frag_gauge_textsect_bottomright = 2131624638;
			
			public const int captain_frag_gauge_textsect_left = 2131624639;
			
			public const int captain_frag_gauge_textsect_right = 2131624640;
			
			public const int captain_fuel_bar = 2131624641;
			
			public const int captain_map = 2131624642;
			
			public const int captain_map_touchview = 2131624643;
			
			public const int captain_navigation = 2131624644;
			
			public const int captain_rpm = 2131624645;
			
			public const int captain_settings = 2131624646;
			
			public const int captain_status = 2131624647;
			
			public const int captain_status_count = 2131624648;
			
			public const int captain_trip = 2131624649;
			
			public const int captain_trip_list = 2131624650;
			
			public const int circle_fuel_tank_indicator_bottom = 2131624651;
			
			public const int clear_faults = 2131624652;
			
			public const int compassneedleview = 2131624653;
			
			public const int compassview = 2131624654;
			
			public const int compose_mail = 2131624655;
			
			public const int crop = 2131624656;
			
			public const int crop_toolbar = 2131624657;
			
			public const int dealerWrapper = 2131624658;
			
			public const int debug_activity_toolbar = 2131624659;
			
			public const int deviceGuid = 2131624660;
			
			public const int deviceName = 2131624661;
			
			public const int display_x100 = 2131624662;
			
			public const int distanceRemaining = 2131624663;
			
			public const int donglePinPort = 2131624665;
			
			public const int donglePortContainer = 2131624666;
			
			public const int easyConnectInterfaceValuePort = 2131624667;
			
			public const int easyconnectdevicelist = 2131624668;
			
			public const int ed_journey_detail_name = 2131624669;
			
			public const int edit_boat_name = 2131624670;
			
			public const int edit_dealer_email = 2131624671;
			
			public const int edit_dongle_pin = 2131624672;
			
			public const int engineHoursTimestamp = 2131624673;
			
			public const int engine_hours_timestamp_tv = 2131624674;
			
			public const int errorText = 2131624675;
			
			public const int evcStatus = 2131624676;
			
			public const int evc_about_viewpager = 2131624677;
			
			public const int fab_add_vessel = 2131624678;
			
			public const int faultCodesList = 2131624679;
			
			public const int faultTitle = 2131624680;
			
			public const int fault_codes_rv = 2131624681;
			
			public const int faultcode_status_icon = 2131624682;
			
			public const int faultcode_title_tv = 2131624683;
			
			public const int findDealerWebView = 2131624684;
			
			public const int fragment_faq = 2131624688;
			
			public const int fragment_faq_webview = 2131624689;
			
			public const int fuelValue_bottom_tv = 2131624692;
			
			public const int fuelValue_top_tv = 2131624693;
			
			public const int gaugeListView = 2131624694;
			
			public const int gauge_center_icon = 2131624695;
			
			public const int gauge_center_icon_content = 2131624696;
			
			public const int gauge_center_unit_text = 2131624697;
			
			public const int gauge_left_icon = 2131624698;
			
			public const int gauge_left_icon_content = 2131624699;
			
			public const int gauge_left_unit_text = 2131624700;
			
			public const int gauge_left_value_text = 2131624701;
			
			public const int gauge_onlyport_text = 2131624702;
			
			public const int gauge_onlystarboard_text = 2131624703;
			
			public const int gauge_popup_coolant_temperature = 2131624704;
			
			public const int gauge_popup_engine_speed = 2131624705;
			
			public const int gauge_popup_fuel = 2131624706;
			
			public const int gauge_popup_oil_pressure = 2131624707;
			
			public const int gauge_popup_rudder = 2131624708;
			
			public const int gauge_popup_speed = 2131624709;
			
			public const int gauge_popup_voltage = 2131624710;
			
			public const int gauge_right_value_text = 2131624711;
			
			public const int gauge_textview_container = 2131624712;
			
			public const int gauge_textview_content = 2131624713;
			
			public const int gauge_textview_footertext = 2131624714;
			
			public const int gauge_textview_header = 2131624715;
			
			public const int gauge_textview_text = 2131624716;
			
			public const int gauge_twindivider = 2131624717;
			
			public const int gauge_type_cooltemp = 2131624718;
			
			public const int gauge_type_depth = 2131624719;
			
			public const int gauge_type_fuel = 2131624720;
			
			public const int gauge_type_menu_distance = 2131624721;
			
			public const int gauge_type_menu_fuel_average = 2131624722;
			
			public const int gauge_type_menu_fuel_average_rate = 2131624723;
			
			public const int gauge_type_menu_fuel_now = 2131624724;
			
			public const int gauge_type_menu_fuel_rate = 2131624725;
			
			public const int gauge_type_menu_fuel_used = 2131624726;
			
			public const int gauge_type_menu_time = 2131624727;
			
			public const int gauge_type_menu_trip = 2131624728;
			
			public const int gauge_type_oilpress = 2131624729;
			
			public const int gauge_type_powertrim = 2131624730;
			
			public const int gauge_type_powertrimrel = 2131624731;
			
			public const int gauge_type_rpm = 2131624732;
			
			public const int gauge_type_rudder = 2131624733;
			
			public const int gauge_type_speed = 2131624734;
			
			public const int gauge_type_volt = 2131624735;
			
			public const int gauge_unit_text = 2131624736;
			
			public const int gauge_value_0 = 2131624737;
			
			public const int gauge_value_1 = 2131624738;
			
			public const int gauge_value_2 = 2131624739;
			
			public const int gauge_value_3 = 2131624740;
			
			public const int gauge_value_4 = 2131624741;
			
			public const int gauge_value_5 = 2131624742;
			
			public const int gauge_value_6 = 2131624743;
			
			public const int gauge_value_text = 2131624744;
			
			public const int gauge_value_text_port = 2131624745;
			
			public const int gauge_value_text_starboard = 2131624746;
			
			public const int horizontalLineSeperatorProgress = 2131624747;
			
			public const int horizontal_fuel_view_bottom = 2131624748;
			
			public const int horizontal_fuel_view_top = 2131624749;
			
			public const int imageViewPlaceholder = 2131624751;
			
			public const int image_crop = 2131624752;
			
			public const int imgIcon = 2131624753;
			
			public const int infoDetails = 2131624754;
			
			public const int info_details_map_fragment_container = 2131624755;
			
			public const int input_dealer_email = 2131624756;
			
			public const int installationTypeContainer = 2131624757;
			
			public const int installationTypeFragment = 2131624758;
			
			public const int installationTypeText = 2131624759;
			
			public const int installationTypeWrapper = 2131624760;
			
			public const int interfaceUpdateHeader = 2131624761;
			
			public const int interfaceUpdateSection = 2131624762;
			
			public const int itemAddAnotherVessel = 2131624763;
			
			public const int itemAddNewVessel = 2131624764;
			
			public const int itemAddVessel = 2131624765;
			
			public const int itemBleDongleConnection = 2131624766;
			
			public const int itemBoatDetails = 2131624767;
			
			public const int itemBoatEngine = 2131624768;
			
			public const int itemCaptain = 2131624769;
			
			public const int itemCompassVsGpsHeading = 2131624770;
			
			public const int itemDealer = 2131624771;
			
			public const int itemDebugger = 2131624772;
			
			public const int itemDetailView = 2131624773;
			
			public const int itemDistanceMeasurementSystem = 2131624774;
			
			public const int itemEVCGatewayEnabled = 2131624775;
			
			public const int itemGauges = 2131624776;
			
			public const int itemHome = 2131624777;
			
			public const int itemLegalInfo = 2131624778;
			
			public const int itemMyVessels = 2131624779;
			
			public const int itemNMEAGatewayEnabled = 2131624780;
			
			public const int itemOverallMeasurementSystem = 2131624781;
			
			public const int itemOverallView = 2131624782;
			
			public const int itemSpeedMeasurementSystem = 2131624783;
			
			public const int itemSpeedView = 2131624784;
			
			public const int journeyDate = 2131624785;
			
			public const int journeyName = 2131624786;
			
			public const int journey_details_title = 2131624787;
			
			public const int journey_info_detail_date = 2131624788;
			
			public const int journey_info_detail_distance = 2131624789;
			
			public const int journey_info_detail_end_time = 2131624790;
			
			public const int journey_info_detail_start_time = 2131624791;
			
			public const int journey_info_detail_total_time = 2131624792;
			
			public const int largeGauge0 = 2131624793;
			
			public const int largeGauge1 = 2131624794;
			
			public const int link_findyourdealer = 2131624795;
			
			public const int listTrip = 2131624796;
			
			public const int listview = 2131624797;
			
			public const int listview_parameter_list = 2131624798;
			
			public const int loadingprogressbar = 2131624799;
			
			public const int longDetailedText = 2131624800;
			
			public const int longFaultCodeDefinition = 2131624801;
			
			public const int map = 2131624802;
			
			public const int mapFragment = 2131624804;
			
			public const int map_captain_fragment = 2131624805;
			
			public const int menuOpenExternal = 2131624806;
			
			public const int menuReload = 2131624807;
			
			public const int menu_add_vessel_done = 2131624808;
			
			public const int menu_averagefuel = 2131624809;
			
			public const int menu_averagefuelrate = 2131624810;
			
			public const int menu_boat_settings_save = 2131624811;
			
			public const int menu_fuel = 2131624812;
			
			public const int menu_fuelrate = 2131624813;
			
			public const int menu_fuelused = 2131624814;
			
			public const int menu_timeremaining = 2131624815;
			
			public const int menu_trip = 2131624816;
			
			public const int multipleEngineFuel = 2131624817;
			
			public const int multipleEngineHours = 2131624818;
			
			public const int myView_gaugeTextView0 = 2131624819;
			
			public const int myView_gaugeTextView1 = 2131624820;
			
			public const int nav_header_imageButton = 2131624821;
			
			public const int navigation = 2131624833;
			
			public const int navigation_actionbar_captain_dashboard = 2131624834;
			
			public const int navigation_actionbar_captain_map = 2131624835;
			
			public const int navigation_actionbar_captain_my_view = 2131624836;
			
			public const int navigation_actionbar_captain_status = 2131624837;
			
			public const int navigation_actionbar_captain_trip = 2131624838;
			
			public const int navigation_actionbar_dashboard = 2131624839;
			
			public const int navigation_actionbar_journey = 2131624840;
			
			public const int navigation_actionbar_map = 2131624841;
			
			public const int navigation_actionbar_status = 2131624842;
			
			public const int never_show_again_btn = 2131624852;
			
			public const int nmeaStatus = 2131624853;
			
			public const int ok_disclaimer_btn = 2131624854;
			
			public const int paramDescriptionBoatDetails = 2131624855;
			
			public const int paramValueBoatDetails = 2131624856;
			
			public const int parameter_group_text_view = 2131624857;
			
			public const int parameter_name_text_view = 2131624858;
			
			public const int parameter_value_text_view = 2131624859;
			
			public const int pictureAddText = 2131624860;
			
			public const int portEngineFuelLevel = 2131624861;
			
			public const int portEngineHours = 2131624862;
			
			public const int progressBarContainer = 2131624863;
			
			public const int recyclerView = 2131624864;
			
			public const int recyclerview = 2131624865;
			
			public const int rudder_icon_port = 2131624866;
			
			public const int rudder_icon_starboard = 2131624867;
			
			public const int save_journey_detail = 2131624868;
			
			public const int sendFaultCodeEmail = 2131624869;
			
			public const int share_journey_detail = 2131624871;
			
			public const int signal_test_tab_linearlayout = 2131624872;
			
			public const int singleEngineFuelLevel = 2131624873;
			
			public const int singleEngineHours = 2131624874;
			
			public const int singleSetupEngineFuel = 2131624875;
			
			public const int singleSetupEngineHours = 2131624876;
			
			public const int smallGauge0 = 2131624877;
			
			public const int smallGauge1 = 2131624878;
			
			public const int smallGauge2 = 2131624879;
			
			public const int softwareUpadteVersion = 2131624880;
			
			public const int softwareVersionContainer = 2131624881;
			
			public const int starboardEngineFuelLevel = 2131624882;
			
			public const int starboardEngineHours = 2131624883;
			
			public const int status = 2131624884;
			
			public const int statusUnavailableView = 2131624886;
			
			public const int statusView = 2131624887;
			
			public const int status_icon = 2131624888;
			
			public const int t3Toolbar = 2131624889;
			
			public const int t3_txt_title = 2131624890;
			
			public const int textUnit = 2131624891;
			
			public const int textValue = 2131624892;
			
			public const int textViewReleaseNotes = 2131624893;
			
			public const int toolBarTitle = 2131624894;
			
			public const int toolbar = 2131624895;
			
			public const int toolbarTitle = 2131624896;
			
			public const int toolbarTitleText = 2131624897;
			
			public const int toolbar_title_only_text_view = 2131624899;
			
			public const int trailHidden = 2131624900;
			
			public const int tvToolbarTitle = 2131624902;
			
			public const int twinSetupEngineFuel = 2131624903;
			
			public const int twinSetupEngineHours = 2131624904;
			
			public const int twin_div = 2131624905;
			
			public const int txt_interfaceUpdateAvailableVersionValue = 2131624906;
			
			public const int txtviewtitle = 2131624907;
			
			public const int unit_text = 2131624908;
			
			public const int updateDownloadProgressBar = 2131624909;
			
			public const int updateStatusLabel = 2131624910;
			
			public const int uploadNewVersionArrow = 2131624911;
			
			public const int userImage = 2131624912;
			
			public const int versionNumberText = 2131624919;
			
			public const int view_pager_frame_layout_compass_captain = 2131624920;
			
			public const int view_pager_frame_layout_dashboard_home = 2131624921;
			
			public const int webView_legal = 2131624922;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		/// <summary>
		///  Integer definitions
		/// </summary>
		public partial class Integer
		{
			
			public const int abc_config_activityDefaultDur = 2131361793;
			
			public const int abc_config_activityShortDur = 2131361794;
			
			public const int app_bar_elevation_anim_duration = 2131361798;
			
			public const int bottom_sheet_slide_duration = 2131361799;
			
			public const int cancel_button_image_alpha = 2131361795;
			
			public const int config_tooltipAnimTime = 2131361796;
			
			public const int design_snackbar_text_max_lines = 2131361797;
			
			public const int google_play_services_version = 2131361792;
			
			public const int hide_password_duration = 2131361800;
			
			public const int show_password_duration = 2131361801;
			
			public const int status_bar_notification_info_maxnum = 2131361802;
			
			static Integer()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer()
			{
			}
		}
	}
}
#pragma warning restore 1591
