/*
 * Declares a flat table of 97 integer help topic identifiers, numbered 1000 through 1096 in steps
 * of one with no gaps or repeats. The class holds only const fields, so it carries no state and
 * needs no call order, and every reference to a member is replaced by its literal value at compile
 * time.
 */
namespace Valnenix.PowerControls.Brandy
{
  /// <summary>
  /// Holds only public const int members, so callers read them as HelpTopicIds.Name without an
  /// instance; because C# copies const values into each assembly that reads them, a renumbered
  /// entry takes effect elsewhere only after those assemblies are rebuilt.
  /// </summary>
  public class HelpTopicIds
  {
    #region Help Topic Definitions
    //-------------------------------------------------------------------------------------------------------
    // Incorporate the Help Topic IDs and Their corresponding resource IDs with the other Help Topic IDs

    // Help Topic ID offset
    public const int    PCSP_Frame_to_Flare_1_01_html = 1000;
    /// <summary>
    /// Each following value is the previous one plus one, so an entry's position from the first is
    /// its value minus 1000; for example, 1001 - 1000 = 1 makes this the second entry.
    /// </summary>
    public const int    PCSP_Frame_to_Flare_1_02_html = 1001;
    public const int    PCSP_Frame_to_Flare_1_03_html = 1002;
    public const int    PCSP_Frame_to_Flare_1_04_html = 1003;
    public const int    PCSP_Frame_to_Flare_1_05_html = 1004;
    public const int    PCSP_Frame_to_Flare_1_06_html = 1005;
    /// <summary>
    /// Named entries such as this sit inside the numbered run: IDH_RBS_StorSimple is 1006, which is
    /// 1000 plus 6, between PCSP_Frame_to_Flare_1_06_html at 1005 and the next entry at 1007, and
    /// the numbered names resume at 1_10 with 1009.
    /// </summary>
    public const int    IDH_RBS_StorSimple = 1006;
    public const int    IDH_RBS_StoragePoint = 1007;
    public const int    IDH_RBS_Filestream = 1008;
    public const int    PCSP_Frame_to_Flare_1_10_html = 1009;
    public const int    PCSP_Frame_to_Flare_1_11_html = 1010;
    public const int    PCSP_Frame_to_Flare_1_12_html = 1011;
    public const int    PCSP_Frame_to_Flare_1_13_html = 1012;
    public const int    PCSP_Frame_to_Flare_1_14_html = 1013;
    public const int    PCSP_Frame_to_Flare_1_15_html = 1014;
    public const int    PCSP_Frame_to_Flare_1_16_html = 1015;
    public const int    PCSP_Frame_to_Flare_1_17_html = 1016;
    public const int    PCSP_Frame_to_Flare_2_01_html = 1017;
    public const int    PCSP_Frame_to_Flare_2_02_html = 1018;
    public const int    PCSP_Frame_to_Flare_2_03_html = 1019;
    public const int    PCSP_Frame_to_Flare_2_04_html = 1020;
    public const int    PCSP_Frame_to_Flare_2_05_html = 1021;
    public const int    PCSP_Frame_to_Flare_2_06_html = 1022;
    public const int    PCSP_Frame_to_Flare_2_07_html = 1023;
    public const int    PCSP_Frame_to_Flare_2_08_html = 1024;
    public const int    PCSP_Frame_to_Flare_2_09_html = 1025;
    public const int    PCSP_Frame_to_Flare_2_10_html = 1026;
    public const int    PCSP_Frame_to_Flare_2_11_html = 1027;
    public const int    PCSP_Frame_to_Flare_2_12_html = 1028;
    /// <summary>
    /// The name pattern and the values do not move together: after 2_12 at 1028, this entry takes
    /// 1029 where a 2_13 name would fall, and 2_14 follows at 1030, so topics should be matched by
    /// value, not by the digits in a name.
    /// </summary>
    public const int    IDH_Arrange_Columns = 1029;
    public const int    PCSP_Frame_to_Flare_2_14_html = 1030;
    public const int    PCSP_Frame_to_Flare_2_15_html = 1031;
    public const int    IDH_Viewing_Properties = 1032;
    public const int    IDH_Setting_Preferences = 1033;
    public const int    PCSP_Frame_to_Flare_3_01_html = 1034;
    public const int    PCSP_Frame_to_Flare_3_02_html = 1035;
    /// <summary>
    /// NEW is an ordinary member of the run with value 1036; a second const with the same value
    /// would compile without error, so a new value has to be checked against the whole list to stay
    /// distinct.
    /// </summary>
    public const int    NEW = 1036;
    public const int    IDH_Wizard_Source_Path_Selection = 1037;
    public const int    IDH_Wizard_Target_Server_Selection = 1038;
    public const int    PCSP_Frame_to_Flare_3_06_html = 1039;
    public const int    PCSP_Frame_to_Flare_3_07_html = 1040;
    public const int    PCSP_Frame_to_Flare_3_08_html = 1041;
    public const int    PCSP_Frame_to_Flare_3_09_html = 1042;
    public const int    PCSP_Frame_to_Flare_3_10_html = 1043;
    public const int    PCSP_Frame_to_Flare_3_11_html = 1044;
    public const int    PCSP_Frame_to_Flare_3_12_html = 1045;
    public const int    IDH_Open_Item = 1046;
    public const int    PCSP_Frame_to_Flare_3_14_html = 1047;
    public const int    IDH_Saving_Attachments = 1048;
    public const int    IDH_Previous_Versions = 1049;
    public const int    PCSP_Frame_to_Flare_3_17_html = 1050;
    public const int    PCSP_Frame_to_Flare_4_01_html = 1051;
    public const int    PCSP_Frame_to_Flare_4_02_html = 1052;
    public const int    IDH_Find_in_Sources = 1053;
    public const int    PCSP_Frame_to_Flare_4_04_html = 1054;
    public const int    PCSP_Frame_to_Flare_4_05_html = 1055;
    public const int    PCSP_Frame_to_Flare_4_06_html = 1056;
    public const int    PCSP_Frame_to_Flare_4_07_html = 1057;
    public const int    PCSP_Frame_to_Flare_4_08_html = 1058;
    public const int    PCSP_Frame_to_Flare_4_09_html = 1059;
    public const int    PCSP_Frame_to_Flare_4_10_html = 1060;
    public const int    PCSP_Frame_to_Flare_4_11_html = 1061;
    public const int    PCSP_Frame_to_Flare_4_12_html = 1062;
    public const int    PCSP_Frame_to_Flare_4_13_html = 1063;
    public const int    PCSP_Frame_to_Flare_4_14_html = 1064;
    public const int    PCSP_Frame_to_Flare_4_15_html = 1065;
    public const int    PCSP_Frame_to_Flare_4_16_html = 1066;
    public const int    PCSP_Frame_to_Flare_4_17_html = 1067;
    public const int    PCSP_Frame_to_Flare_4_18_html = 1068;
    public const int    PCSP_Frame_to_Flare_4_19_html = 1069;
    public const int    IDH_Export_Item = 1070;
    /// <summary>
    /// The chapter 5 names carry single-digit suffixes, 5_2 at 1071 and 5_3 at 1072, unlike the
    /// two-digit suffixes elsewhere, while the values still continue straight on from 1070.
    /// </summary>
    public const int    PCSP_Frame_to_Flare_5_2_html = 1071;
    public const int    PCSP_Frame_to_Flare_5_3_html = 1072;
    public const int    PCSP_Frame_to_Flare_6_01_html = 1073;
    public const int    PCSP_Frame_to_Flare_6_02_html = 1074;
    public const int    PCSP_Frame_to_Flare_6_03_html = 1075;
    public const int    PCSP_Frame_to_Flare_6_04_html = 1076;
    public const int    PCSP_Frame_to_Flare_6_05_html = 1077;
    public const int    IDH_Feature_Not_Found = 1078;
    public const int    IDH_Overwrite_Confirmation = 1079;
    public const int    PCSP_Frame_to_Flare_6_08_html = 1080;
    public const int    PCSP_Frame_to_Flare_6_09_html = 1081;
    public const int    PCSP_Frame_to_Flare_6_10_html = 1082;
    public const int    PCSP_Frame_to_Flare_6_11_html = 1083;
    public const int    PCSP_Frame_to_Flare_6_12_html = 1084;
    public const int    IDH_Restoring_A_Site = 1085;
    public const int    IDH_Copy_Progress = 1086;
    public const int    PCSP_Frame_to_Flare_6_15_html = 1087;
    public const int    PCSP_Frame_to_Flare_6_16_html = 1088;
    public const int    PCSP_Frame_to_Flare_7_1_html = 1089;
    public const int    PCSP_Frame_to_Flare_7_2_html = 1090;
    public const int    PCSP_Frame_to_Flare_8_1_html = 1091;
    public const int    PCSP_Frame_to_Flare_8_2_html = 1092;
    public const int    PCSP_Frame_to_Flare_8_3_html = 1093;
    public const int    IDH_Wizard_ACTS = 1094;
    public const int    IDH_Wizard_Welcome = 1095;
    /// <summary>
    /// Last and highest value, 1096; counting 1000 through 1096 gives 97 entries, and a topic
    /// appended as 1097 keeps the run unbroken.
    /// </summary>
    public const int    IDH_Free_Trial = 1096;
  }

  //-------------------------------------------------------------------------------------------------------
  #endregion
}
