// The namespace of the characters' code, opened by CharacterSelection3D.
namespace ninja.characters
{
}
