// Stand-in for TextMesh Pro (TMPro): the game only writes `using TMPro;` and uses no type, so this internal placeholder just makes the namespace exist.
namespace TMPro
{
    internal static class Placeholder
    {
    }
}
