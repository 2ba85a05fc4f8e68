// Stand-in for the Firebase Unity SDK's app object (Firebase): no Google services are needed on this machine, so the
// dependency check answers Available at once.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public sealed class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}
