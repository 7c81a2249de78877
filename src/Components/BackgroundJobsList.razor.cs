/*
 * Shows background jobs grouped by category in cards and lets the user run, stop or edit each one.
 * After the first render it loads the job states, then polls the service every 500 ms through a
 * timer whose callback marshals Reload onto the component's dispatcher. Reload rebuilds the
 * category dictionary that BuildRenderTree reads, so each poll redraws every row from fresh state.
 * Row buttons either call the service directly or open dialogs, and Dispose stops the timer.
 */
using BackgroundJobs.Shared.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BackgroundJobs.Shared.Interfaces;
using Renrorix.Blazor.UI.Controls.Components;
using Renrorix.Blazor.UI.Controls.Interfaces;
using Renrorix.Blazor.UI.Ext.BackgroundJobs.Dialogs;
using Renrorix.Blazor.UI.Controls.Modals;

namespace Renrorix.Blazor.UI.Ext.BackgroundJobs.Components
{
    public class BackgroundJobsList : ComponentBase, IDisposable
    {
        [Inject] public required IBackgroundJobsService BackgroundJobsService { get; set; }

        [Inject] public required IDialogService DialogService { get; set; }

        /// <summary>
        /// Null until the first Reload finishes, which is why BuildRenderTree renders nothing
        /// before then; each poll replaces the whole dictionary rather than updating it.
        /// </summary>
        private Dictionary<string, List<BackgroundJobState>> JobStatesDic { get; set; }

        private System.Threading.Timer _timer;

        /// <summary>
        /// Set only by Dispose and read after the first load, so no timer is created for a
        /// component that is already gone.
        /// </summary>
        private bool _disposed;
        
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await Reload();

                // Started only after the first load, so polling never races the initial fetch;
                // fires every 500 ms until disposed, and is not started if disposal came during that load.
                if (!_disposed)
                    _timer = new System.Threading.Timer(TimerCallBack, null, TimeSpan.FromMilliseconds(500), TimeSpan.FromMilliseconds(500));
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        private void Edit(BackgroundJobState state)
        {
            // Passes the row's state as dialog data; the callback receives the edited
            // BackgroundJobSetting and saves it through the service. The list is not updated here
            // and picks up changes on a later poll.
            DialogService.Open<EditBackgroundJobDialog, BackgroundJobState, BackgroundJobSetting>(state, async result => { await BackgroundJobsService.SaveSettings(result); });
        }

        private async Task Run(BackgroundJobState state)
        {
            // Only the job id is sent; the row's running display changes when a later Reload
            // fetches the new state.
            await BackgroundJobsService.Run(state.Id);
        }

        private async Task Stop(BackgroundJobState state)
        {
            await BackgroundJobsService.Stop(state.Id);
        }

        private void TimerCallBack(object? state)
        {
            // The timer fires on a thread-pool thread, and Reload calls StateHasChanged, which
            // must run on the renderer's dispatcher, hence InvokeAsync. The returned task is
            // discarded so the callback returns at once.
            _ = InvokeAsync(Reload);
        }

        private void ShowError(BackgroundJobState state)
        {
            // A null Error becomes empty text, though the button that calls this is only rendered
            // when Error is non-null.
            DialogService.Open<RenrorixMessageDialog, RenrorixMessageDialogData>(new RenrorixMessageDialogData
            {
                Title = "Error",
                Text = state.Error ?? ""
            });
        }

        private async Task Reload()
        {
            var jobs = await BackgroundJobsService.GetStates();

            // Null categories map to the empty string because a dictionary key cannot be null. For
            // example, jobs with categories "Mail", null and "Mail" give two entries: "Mail" with
            // two jobs and "" with one.
            JobStatesDic = jobs
                .GroupBy(job => job.Category ?? string.Empty)
                .ToDictionary(
                    g => g.Key,
                    g => g.ToList());

            // Needed because this runs from the first render and from the timer, and neither
            // triggers a render by itself.
            StateHasChanged();
        }

        public void Dispose()
        {
            // Null-conditional because the component can be disposed before its first render
            // created the timer; the flag stops a first load still awaited from creating it afterwards.
            _disposed = true;
            _timer?.Dispose();
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (JobStatesDic != null)
            {
                foreach (var (category, jobStatesList) in JobStatesDic)
                {
                    __builder.OpenElement(0, "span");
                    __builder.AddAttribute(1, "class", "b-text-primary mt-12 mb-4");
                    // Empty or whitespace keys, including the "" that Reload gives uncategorised
                    // jobs, appear under the heading "General".
                    __builder.AddContent(2, string.IsNullOrWhiteSpace(category) ? "General" : category);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(3, "\n        ");
                    __builder.OpenElement(4, "div");
                    __builder.AddAttribute(5, "class", "b-card");

                    // Sequence numbers are fixed per source position, not per iteration, so the
                    // renderer can diff rows across polls.
                    foreach (var state in jobStatesList)
                    {
                        __builder.OpenElement(6, "div");
                        __builder.AddAttribute(7, "class", "b-card_row");
                        __builder.OpenElement(8, "span");
                        __builder.AddAttribute(9, "class", "b-card_row-title");
                        __builder.AddContent(10, state.HumanName);
                        __builder.CloseElement();

                        // Status cell: a running job shows its Progress, a stopped job with an
                        // error shows an error button beside Elapsed, and any other job shows only
                        // Elapsed.
                        if (state.IsRunning)
                        {
                            __builder.OpenElement(11, "span");
                            __builder.AddAttribute(12, "class", "b-card_row-value");
                            __builder.AddContent(13, state.Progress);
                            __builder.CloseElement();
                        }
                        else if (state.Error != null)
                        {
                            __builder.OpenElement(14, "div");
                            __builder.AddAttribute(15, "class", "b-card_row-value flex");
                            __builder.AddMarkupContent(16, "<div class=\"flex-grow\"></div>\n                                ");
                            __builder.OpenComponent<AppIconButton>(17);
                            __builder.AddAttribute(18, "Icon", "report_problem");
                            // The loop variable is fresh for each iteration, so every button's
                            // lambda acts on its own row's state.
                            __builder.AddAttribute(19, "Click", EventCallback.Factory.Create(this, () => ShowError(state)));
                            __builder.CloseComponent();
                            __builder.AddMarkupContent(20, "\n                                ");
                            __builder.OpenElement(21, "span");
                            __builder.AddAttribute(22, "style", "line-height: 44px");
                            __builder.AddContent(23, state.Elapsed);
                            __builder.CloseElement();
                            __builder.CloseElement();
                        }
                        else
                        {
                            __builder.OpenElement(24, "span");
                            __builder.AddAttribute(25, "class", "b-card_row-value");
                            __builder.AddContent(26, state.Elapsed);
                            __builder.CloseElement();
                        }

                        // Action cell: the settings button is always present, followed by exactly
                        // one of stop, play_circle or play_arrow.
                        __builder.OpenElement(27, "span");
                        __builder.AddAttribute(28, "class", "b-card_row-arrow");
                        __builder.OpenComponent<AppIconButton>(29);
                        __builder.AddAttribute(30, "Icon", "settings");
                        __builder.AddAttribute(31, "Click", EventCallback.Factory.Create(this, () => Edit(state)));
                        __builder.CloseComponent();

                        if (state.IsRunning)
                        {
                            __builder.OpenComponent<AppIconButton>(32);
                            __builder.AddAttribute(33, "Icon", "stop");
                            __builder.AddAttribute(34, "Click", EventCallback.Factory.Create(this, () => Stop(state)));
                            __builder.CloseComponent();
                        }
                        else if (state.Settings.IsActive)
                        {
                            __builder.OpenComponent<AppIconButton>(35);
                            __builder.AddAttribute(36, "Icon", "play_circle");
                            __builder.AddAttribute(37, "Click", EventCallback.Factory.Create(this, () => Run(state)));
                            __builder.CloseComponent();
                        }
                        else
                        {
                            __builder.OpenComponent<AppIconButton>(38);
                            __builder.AddAttribute(39, "Icon", "play_arrow");
                            __builder.AddAttribute(40, "Click", EventCallback.Factory.Create(this, () => Run(state)));
                            __builder.CloseComponent();
                        }

                        __builder.CloseElement();
                        __builder.CloseElement();
                    }

                    __builder.CloseElement();
                }
            }
        }
    }
}
