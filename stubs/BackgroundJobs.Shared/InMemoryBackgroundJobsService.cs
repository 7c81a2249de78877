// Stand-in for the background-jobs backend behind BackgroundJobs.Shared: runs the jobs it is given
// in memory, in the background, with no scheduler.
using System.Diagnostics;
using BackgroundJobs.Shared.Interfaces;
using BackgroundJobs.Shared.Models;

namespace BackgroundJobs.Shared
{
    /// <summary>A job and its work, which reports progress text and honours the cancellation token.</summary>
    public record BackgroundJob(string Id, string HumanName, string? Category, BackgroundJobSetting Settings,
        Func<Action<string>, CancellationToken, Task> Work);

    public class InMemoryBackgroundJobsService : IBackgroundJobsService
    {
        private readonly Dictionary<string, (BackgroundJob Job, BackgroundJobState State)> _jobs;
        private readonly Dictionary<string, CancellationTokenSource> _running = new();

        public InMemoryBackgroundJobsService(IEnumerable<BackgroundJob> jobs) =>
            _jobs = jobs.ToDictionary(job => job.Id, job => (job, new BackgroundJobState
            {
                Id = job.Id, HumanName = job.HumanName, Category = job.Category, Settings = job.Settings with { }
            }));

        public Task<List<BackgroundJobState>> GetStates()
        {
            lock (_jobs)
                return Task.FromResult(_jobs.Values.Select(j => j.State with { Settings = j.State.Settings with { } }).ToList());
        }

        public Task Run(string id)
        {
            lock (_jobs)
            {
                var (job, state) = _jobs[id];
                if (!state.IsRunning)
                {
                    var cancellation = _running[id] = new CancellationTokenSource();
                    state.IsRunning = true;
                    state.Progress = "";
                    state.Error = null;
                    _ = Task.Run(() => Work(job, state, cancellation));
                }
            }
            return Task.CompletedTask;
        }

        private async Task Work(BackgroundJob job, BackgroundJobState state, CancellationTokenSource cancellation)
        {
            var watch = Stopwatch.StartNew();
            string? error = null;
            try
            {
                await job.Work(progress => { lock (_jobs) state.Progress = progress; }, cancellation.Token);
            }
            catch (OperationCanceledException) when (cancellation.IsCancellationRequested)
            {
                // A stopped run is no error.
            }
            catch (Exception exception)
            {
                error = exception.Message;
            }
            lock (_jobs)
            {
                state.IsRunning = false;
                state.Error = error;
                state.Elapsed = watch.Elapsed.ToString(@"hh\:mm\:ss\.ff");
                _running.Remove(job.Id);
            }
            cancellation.Dispose();
        }

        public Task Stop(string id)
        {
            lock (_jobs)
                if (_running.TryGetValue(id, out var cancellation))
                    cancellation.Cancel();
            return Task.CompletedTask;
        }

        public Task SaveSettings(BackgroundJobSetting setting)
        {
            lock (_jobs)
                _jobs[setting.Id].State.Settings = setting with { };
            return Task.CompletedTask;
        }
    }
}
