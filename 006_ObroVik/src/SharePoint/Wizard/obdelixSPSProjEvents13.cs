/*
 * Declares three internal enumerations whose members carry explicit integer values, with zero as
 * each type's default.
 */
namespace ObroVik.SharePoint.Wizard
{
    internal enum subSystemOption
    {
        subSystemConsole = 1,
        /// <summary>
        /// Zero is listed last here, yet an uninitialised field of this type still reads as
        /// subSystemNotSet.
        /// </summary>
        subSystemNotSet = 0,
        subSystemWindows = 2,
    }
    internal enum termSvrAwarenessType
    {
        termSvrAwareDefault = 0,
        termSvrAwareNo = 1,
        termSvrAwareYes = 2,
    }
    internal enum warningLevelOption
    {
        warningLevel_0 = 0,
        warningLevel_1 = 1,
        warningLevel_2 = 2,
        warningLevel_3 = 3,
        warningLevel_4 = 4,
    }
}
