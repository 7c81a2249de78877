// Stand-in for AppInput of the Renrorix.Blazor.UI.Controls package: a labelled text input with its
// validation message.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Renrorix.Blazor.UI.Controls.Components
{
    public class AppInput : InputText
    {
        [Parameter] public string? Label { get; set; }

        [Parameter] public Expression<Func<string>>? ValidationFor { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "label");
            __builder.AddContent(1, Label);
            __builder.OpenRegion(2);
            base.BuildRenderTree(__builder);
            __builder.CloseRegion();
            __builder.CloseElement();
            __builder.OpenComponent<ValidationMessage<string>>(3);
            __builder.AddAttribute(4, "For", ValidationFor);
            __builder.CloseComponent();
        }
    }
}
