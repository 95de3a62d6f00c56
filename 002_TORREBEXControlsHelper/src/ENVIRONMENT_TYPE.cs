/*
 * Two values: 0 for a path, 1 for a skin name.
 */
namespace TORREBEX.Controls.Helper
{
    public enum ENVIRONMENT_TYPE
    {
        ENVIRONMENT_PATH = 0,
        ENVIRONMENT_SKINNAME = 1,
    }
}
