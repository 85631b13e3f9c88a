// Stand-in for the MyBox asset: the scripts name its namespace and use nothing of it.
namespace MyBox
{
    internal static class Empty { }
}
