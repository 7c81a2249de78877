// Stand-in for the service contract of the BackgroundJobs.Shared package.
using BackgroundJobs.Shared.Models;

namespace BackgroundJobs.Shared.Interfaces
{
    public interface IBackgroundJobsService
    {
        Task<List<BackgroundJobState>> GetStates();
        Task Run(string id);
        Task Stop(string id);
        Task SaveSettings(BackgroundJobSetting setting);
    }
}
