/*
 * Declares an application lifecycle contract with a synchronous initialize and stop and an
 * asynchronous start.
 */
using System.Threading.Tasks;

namespace Galrivan.Mobile.Field.Common.CoreApplication.Interfaces
{
    public interface IApplicationManager
    {
        void Initialize();

        Task StartApplication();

        void StopApplication();
    }
}
