/*
 * Namespaces that some scripts import but take nothing from: States (HexGrid, HintArrow),
 * Serializer and RTFlappID.SF (GardenGame), SharedSave (PlatformSteam), RewiredConsts
 * (GamePiece, GamePiece_Armadillo, GamePiece_Egg). A namespace exists only while a type is in it, so each holds one empty class that keeps those
 * using directives resolving.
 */
namespace States
{
    internal static class NamespaceAnchor
    {
    }
}

namespace Serializer
{
    internal static class NamespaceAnchor
    {
    }
}

namespace RTFlappID.SF
{
    internal static class NamespaceAnchor
    {
    }
}

namespace SharedSave
{
    internal static class NamespaceAnchor
    {
    }
}

namespace RewiredConsts
{
    internal static class NamespaceAnchor
    {
    }
}
