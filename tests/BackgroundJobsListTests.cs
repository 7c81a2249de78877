/*
 * Tests the jobs list against the in-memory backend with bUnit. xUnit creates a new instance per
 * test, so each test gets a fresh backend with a slow job and a failing job. The slow job reports
 * once and then waits until stopped; the failing job throws at once. Tests click buttons by their
 * icon text and poll the rendered markup for up to three seconds, because runs and list refreshes
 * finish asynchronously. One test uses its own context with a backend that holds fetches, so it
 * can count them.
 */
using BackgroundJobs.Shared;
using BackgroundJobs.Shared.Interfaces;
using BackgroundJobs.Shared.Models;
using Bunit;
using Bunit.Rendering;
using Microsoft.Extensions.DependencyInjection;
using Renrorix.Blazor.UI.Controls.Dialogs;
using Renrorix.Blazor.UI.Controls.Interfaces;
using Renrorix.Blazor.UI.Ext.BackgroundJobs.Components;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Renders the jobs list beside the dialog host, wired to the stubs' backend and dialog service as
    /// the example wires them, and clicks as a user would.
    /// </summary>
    public class BackgroundJobsListTests : BunitContext
    {
        /// <summary>
        /// Upper bound for every Until; an assertion that passes earlier returns at once.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(3);

        private readonly InMemoryBackgroundJobsService _service = new(
        [
            new("slow", "Slow job", "Maintenance", new BackgroundJobSetting { Id = "slow", Frequency = TimeSpan.FromMinutes(1) },
                async (report, token) =>
                {
                    report("halfway");
                    // This never ends on its own, so the job stays running with progress halfway
                    // until its token is cancelled.
                    await Task.Delay(Timeout.Infinite, token);
                }),
            new("failing", "Failing job", " ", new BackgroundJobSetting { Id = "failing", IsActive = true },
                (report, token) => throw new InvalidOperationException("Disk is full")),
        ]);

        private readonly IRenderedComponent<ContainerFragment> _page;

        public BackgroundJobsListTests()
        {
            Services.AddSingleton<IBackgroundJobsService>(_service);
            Services.AddScoped<DialogService>();
            Services.AddScoped<IDialogService>(services => services.GetRequiredService<DialogService>());
            _page = Render(__builder =>
            {
                __builder.OpenComponent<BackgroundJobsList>(0);
                __builder.CloseComponent();
                __builder.OpenComponent<DialogHost>(1);
                __builder.CloseComponent();
            });
        }

        [Fact]
        public async Task ShowsJobsByCategoryAndPollsTheBackend()
        {
            // Until is needed because the first load completes after rendering.
            Until(() => Assert.Equal(["Maintenance", "General"], Texts("span.b-text-primary")));
            Assert.Equal(["Slow job", "Failing job"], Texts(".b-card_row-title"));

            // This run starts on the backend directly, not through the list, so the list can only
            // show it by fetching again.
            await _service.Run("slow");

            Until(() => Assert.Equal("halfway", Texts(".b-card_row-value")[0]));
        }

        [Fact]
        public async Task DisposedDuringTheFirstLoadNeverPolls()
        {
            // A separate context, so the held backend replaces the shared one for this test only.
            await using var context = new BunitContext();
            var held = new HeldBackgroundJobsService(_service);
            context.Services.AddSingleton<IBackgroundJobsService>(held);
            context.Services.AddSingleton<IDialogService, DialogService>();
            context.Render<BackgroundJobsList>();

            // Disposal happens while the first fetch is still held.
            await context.DisposeComponentsAsync();
            held.Release.SetResult();
            await Task.Delay(1500);

            // After release and the wait, the count must still be one: the disposed list must not
            // fetch again.
            Assert.Equal(1, held.Fetches);
        }

        [Fact]
        public async Task RunShowsProgressAndStopButton()
        {
            // play_arrow is the run icon of the inactive slow job.
            await Click("play_arrow");

            Until(() => Assert.Contains("stop", Texts("button")));
            Assert.Equal("halfway", Texts(".b-card_row-value")[0]);
        }

        [Fact]
        public async Task StopEndsTheRunAndShowsElapsedTime()
        {
            await Click("play_arrow");
            await Click("stop");

            Until(() => Assert.Contains("play_arrow", Texts("button")));
            // The elapsed time in the backend's hh:mm:ss.ff format replaces the progress once the
            // run ends.
            Assert.Matches(@"^\d\d:\d\d:\d\d\.\d\d$", Texts(".b-card_row-value")[0]);
            // A stopped run counts as no error, so no error button appears.
            Assert.DoesNotContain("report_problem", Texts("button"));
        }

        [Fact]
        public async Task FailedRunShowsItsErrorInAMessageDialog()
        {
            // play_circle is the run icon of the active failing job.
            await Click("play_circle");
            // The error button only appears after the failed run ends; Click waits for it.
            await Click("report_problem");

            // The dialog's header and content divs hold the fixed title and the exception message.
            Until(() => Assert.Equal(["Error", "Disk is full"], Texts(".b-dialog div")));
            await Click("close");
            Until(() => Assert.Empty(_page.FindAll(".b-dialog")));
        }

        [Fact]
        public async Task EditSavesTheSettings()
        {
            await Click("settings");
            Until(() => Assert.Equal("Edit - Slow job", _page.Find(".b-dialog-header").TextContent));
            // One minute of frequency is shown as the TimeSpan text 00:01:00.
            Assert.Equal("00:01:00", _page.Find("input:not([type])").GetAttribute("value"));

            // 00:02:30 parses to 150 seconds, which is checked against the saved settings below.
            _page.Find("input:not([type])").Change("00:02:30");
            _page.Find("input[type=checkbox]").Change(true);
            await Click("done");

            Until(() => Assert.Empty(_page.FindAll(".b-dialog")));
            // Index 0 is the slow job, the first one given to the backend.
            var settings = (await _service.GetStates())[0].Settings;
            Assert.Equal((TimeSpan.FromSeconds(150), true), (settings.Frequency, settings.IsActive));
            // Once saved as active, the slow job shows play_circle, the same icon the active
            // failing job has from the start.
            Until(() => Assert.Equal("play_circle", Texts("button")[1]));
        }

        [Theory]
        [InlineData("5m", "done", "Can't parse frequency")]
        [InlineData("", "done", "The Frequency field is required.")]
        [InlineData("00:02:30", "close", null)]
        public async Task EditSavesNothingUnlessTheFrequencyParses(string frequency, string button, string? shown)
        {
            await Click("settings");
            _page.WaitForElement("input:not([type])").Change(frequency);
            await Click(button);

            if (shown == null)
                Until(() => Assert.Empty(_page.FindAll(".b-dialog")));
            else
                Until(() => Assert.Contains(shown, _page.Find(".b-dialog").TextContent));
            // In every case the saved frequency is still the original one minute.
            Assert.Equal(TimeSpan.FromMinutes(1), (await _service.GetStates())[0].Settings.Frequency);
        }

        /// <summary>Holds every fetch until released, and counts them.</summary>
        private class HeldBackgroundJobsService(IBackgroundJobsService inner) : IBackgroundJobsService
        {
            /// <summary>
            /// One completion releases every held fetch at once.
            /// </summary>
            public readonly TaskCompletionSource Release = new();
            public int Fetches;

            public async Task<List<BackgroundJobState>> GetStates()
            {
                // Counted before waiting, so a fetch counts even if it is never released.
                Interlocked.Increment(ref Fetches);
                await Release.Task;
                return await inner.GetStates();
            }

            public Task Run(string id) => inner.Run(id);
            public Task Stop(string id) => inner.Stop(id);
            public Task SaveSettings(BackgroundJobSetting setting) => inner.SaveSettings(setting);
        }

        private List<string> Texts(string selector) => _page.FindAll(selector).Select(element => element.TextContent).ToList();

        private void Until(Action assertion) => _page.WaitForAssertion(assertion, Wait);

        /// <summary>Finds and clicks in one step, so that a poll's re-render cannot come between.</summary>
        private Task Click(string icon)
        {
            Until(() => Assert.Contains(icon, Texts("button")));
            // Contains above and the match here both compare whole button texts, so the icon must
            // be a button's entire text.
            return _page.InvokeAsync(() => _page.FindAll("button").First(button => button.TextContent == icon).Click());
        }
    }
}
