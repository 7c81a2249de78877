// Stand-in for AppCheckbox of the Renrorix.Blazor.UI.Controls package: a titled checkbox.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Renrorix.Blazor.UI.Controls.Components
{
    public class AppCheckbox : ComponentBase
    {
        [Parameter] public string? Title { get; set; }

        [Parameter] public bool Value { get; set; }

        [Parameter] public EventCallback<bool> ValueChanged { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "label");
            __builder.OpenElement(1, "input");
            __builder.AddAttribute(2, "type", "checkbox");
            __builder.AddAttribute(3, "checked", Value);
            __builder.AddAttribute(4, "onchange", EventCallback.Factory.CreateBinder<bool>(this, ValueChanged.InvokeAsync, Value));
            __builder.CloseElement();
            __builder.AddContent(5, Title);
            __builder.CloseElement();
        }
    }
}
