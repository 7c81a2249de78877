/*
 * Builds the whole HTML document for the root route directly in the render tree. Fixed head and
 * body markup wraps two sibling components. The jobs list and the dialog host are each switched to
 * interactive server rendering while App itself stays static. The Blazor script comes last.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Renrorix.Blazor.UI.Controls.Dialogs;
using Renrorix.Blazor.UI.Ext.BackgroundJobs.Components;

namespace Example
{
    /// <summary>
    /// The page at "/": the jobs list and the dialog host, both rendered interactively on the server.
    /// </summary>
    [Route("/")]
    public class App : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // This opens html and body, which the markup at the end closes. The inline style gives
            // card rows a flex layout and dialogs a border.
            __builder.AddMarkupContent(0, "<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\" /><base href=\"/\" /><title>Background jobs</title>"
                + "<style>.b-card_row{display:flex;gap:1em;align-items:center}.b-dialog{border:1px solid;padding:1em;margin:1em 0}</style></head><body>");
            __builder.OpenComponent<BackgroundJobsList>(1);
            // App renders statically, so without a render mode on each component the list and host
            // would render once and ignore clicks.
            __builder.AddComponentRenderMode(RenderMode.InteractiveServer);
            __builder.CloseComponent();
            __builder.OpenComponent<DialogHost>(2);
            __builder.AddComponentRenderMode(RenderMode.InteractiveServer);
            __builder.CloseComponent();
            // blazor.web.js starts the interactive connection that the two components need.
            __builder.AddMarkupContent(3, "<script src=\"_framework/blazor.web.js\"></script></body></html>");
        }
    }
}
