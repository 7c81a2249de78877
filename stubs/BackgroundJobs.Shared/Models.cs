// Stand-in for the models of the BackgroundJobs.Shared package: a job's state and its settings.
namespace BackgroundJobs.Shared.Models
{
    public record BackgroundJobSetting
    {
        public required string Id { get; set; }
        public bool IsActive { get; set; }
        public TimeSpan Frequency { get; set; }
    }

    public record BackgroundJobState
    {
        public required string Id { get; set; }
        public string? Category { get; set; }
        public required string HumanName { get; set; }
        public bool IsRunning { get; set; }
        public string Progress { get; set; } = "";
        public string Elapsed { get; set; } = "";
        public string? Error { get; set; }
        public required BackgroundJobSetting Settings { get; set; }
    }
}
