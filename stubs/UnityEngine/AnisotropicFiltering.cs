// Stand-in for UnityEngine.AnisotropicFiltering (Unity engine): texture filtering mode.
namespace UnityEngine
{
    public enum AnisotropicFiltering
    {
        Disable = 0,
        Enable = 1,
        ForceEnable = 2,
    }
}
