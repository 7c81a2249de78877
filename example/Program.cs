/*
 * Configures the example host. It enables Razor components with interactive server rendering and
 * registers one in-memory jobs backend seeded with four demo jobs. It also registers a scoped
 * dialog service under both its class and its interface, then serves App.
 */
using BackgroundJobs.Shared;
using BackgroundJobs.Shared.Interfaces;
using BackgroundJobs.Shared.Models;
using Example;
using Renrorix.Blazor.UI.Controls.Dialogs;
using Renrorix.Blazor.UI.Controls.Interfaces;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
// A singleton, so every user sees and controls the same runs. The mail job reports four steps over
// about two seconds, then fails. The cache job has no category.
builder.Services.AddSingleton<IBackgroundJobsService>(new InMemoryBackgroundJobsService(
[
    Job("cleanup", "Clean temporary files", "Maintenance", steps: 5, stepMs: 400),
    Job("reindex", "Rebuild search index", "Maintenance", steps: 100, stepMs: 1000),
    Job("mail", "Send newsletter", "Mail", steps: 4, stepMs: 500, failure: "SMTP server refused the connection"),
    Job("cache", "Refresh cache", null, steps: 3, stepMs: 300),
]));
builder.Services.AddScoped<DialogService>();
// The interface resolves to the scoped concrete instance, so dialogs opened through IDialogService
// land in the list that DialogHost, which injects DialogService, renders.
builder.Services.AddScoped<IDialogService>(services => services.GetRequiredService<DialogService>());

var app = builder.Build();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.Run();

// A job that reports its progress in steps, honours Stop, and throws when given a failure message.
static BackgroundJob Job(string id, string name, string? category, int steps, int stepMs, string? failure = null) =>
    new(id, name, category, new BackgroundJobSetting { Id = id, Frequency = TimeSpan.FromMinutes(10) }, async (report, token) =>
    {
        for (var step = 1; step <= steps; step++)
        {
            // The token lets Stop end a run in the middle of a wait rather than after the
            // remaining steps.
            await Task.Delay(stepMs, token);
            // Integer percentage of steps done: step 1 of 3 gives 33%, and the last step always
            // gives 100%.
            report($"{100 * step / steps}%");
        }
        if (failure != null)
            throw new InvalidOperationException(failure);
    });
