/*
 * Holds constant integer help topic identifiers; their values do not follow declaration order.
 */
namespace Valnenix.PowerControls.Sql
{
	public class HelpTopicIds
	{
		public const int IDH_OVERVIEW = 1;
		public const int IDH_Preference = 1000;
		public const int IDH_Limitations = 1001;
		public const int IDH_CopyProgress = 1004;
        public const int IDH_TROUBLESHOOTING = 1002;
	}
}
