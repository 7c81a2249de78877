// Stand-in for AppIconButton of the Renrorix.Blazor.UI.Controls package: a button that shows its icon name.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Renrorix.Blazor.UI.Controls.Components
{
    public class AppIconButton : ComponentBase
    {
        [Parameter] public string? Icon { get; set; }

        [Parameter] public EventCallback Click { get; set; }

        [Parameter] public string? CssClass { get; set; }

        [Parameter] public bool IsSubmit { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "button");
            __builder.AddAttribute(1, "type", IsSubmit ? "submit" : "button");
            __builder.AddAttribute(2, "class", CssClass);
            __builder.AddAttribute(3, "onclick", Click);
            __builder.AddContent(4, Icon);
            __builder.CloseElement();
        }
    }
}
