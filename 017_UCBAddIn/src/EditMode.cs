/*
 * Enumerates three edit states with fixed values: NEW 0, EDIT 1, CANCEL 2.
 */
namespace UCBAddIn
{
    public enum EditMode
    {
        NEW = 0,
        EDIT = 1,
        CANCEL = 2,
    }
}
