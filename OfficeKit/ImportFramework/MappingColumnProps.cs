/*
 * Column sync and mapping flags; ShouldSync (3) equals flag_Allowed4Sync | flag_Default4Sync.
 */
namespace IxvoTia.OfficeKit.ImportFramework
{
	public enum MappingColumnProps
	{
		None = 0,
			
		flag_Allowed4Sync = 0x0001,

		ShouldNotSync = 1,

	    flag_Default4Sync = 0x0002,
			
		MustSync    =  2,

		ShouldSync = 3,

		flag_Allowed4Mapping = 0x0004
	}
}
