// Stand-in for RenrorixMessageDialog of the Renrorix.Blazor.UI.Controls package: shows a title and a
// text until it is closed.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Renrorix.Blazor.UI.Controls.Components;
using Renrorix.Blazor.UI.Controls.Dialogs;

namespace Renrorix.Blazor.UI.Controls.Modals
{
    public class RenrorixMessageDialogData
    {
        public string? Title { get; set; }

        public string? Text { get; set; }
    }

    public class RenrorixMessageDialog : DialogWithDataAndResult<RenrorixMessageDialogData, object>
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "b-dialog-header");
            __builder.AddContent(2, Data.Title);
            __builder.CloseElement();
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "b-dialog-content");
            __builder.AddContent(5, Data.Text);
            __builder.CloseElement();
            __builder.OpenComponent<AppIconButton>(6);
            __builder.AddAttribute(7, "Icon", "close");
            __builder.AddAttribute(8, "Click", EventCallback.Factory.Create(this, Close));
            __builder.CloseComponent();
        }
    }
}
