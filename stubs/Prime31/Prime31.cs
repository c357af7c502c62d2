// Stand-in for Prime31's plug-ins: the game says `using Prime31;` and calls nothing of it.
namespace Prime31
{
}
