// Stand-in for FormError of the Renrorix.Blazor.UI.Controls package: shows an error's message, if any.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Renrorix.Blazor.UI.Core;

namespace Renrorix.Blazor.UI.Controls.Components
{
    public class FormError : ComponentBase
    {
        [Parameter] public ErrorDetails? Error { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (Error != null)
            {
                __builder.OpenElement(0, "div");
                __builder.AddAttribute(1, "class", "b-form-error");
                __builder.AddContent(2, Error.Message);
                __builder.CloseElement();
            }
        }
    }
}
