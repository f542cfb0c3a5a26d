// Stand-in for small UnityEngine enums: Space, RuntimePlatform, SendMessageOptions, WrapMode, TextureFormat.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        Android = 11
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public enum WrapMode
    {
        Default = 0,
        Loop = 2
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }
}
