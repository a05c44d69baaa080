// Stand-in for the AlnoRio analytics library: CIGBuilding.cs imports the namespace and calls
// nothing in it, so this only declares the namespace.
namespace AlnoRio.Analytics
{
}
