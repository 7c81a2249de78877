// Stand-in for the dialog host of the Renrorix.Blazor.UI.Controls package: placed once in an app, it
// renders the dialogs that DialogService holds open.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Renrorix.Blazor.UI.Controls.Dialogs
{
    public class DialogHost : ComponentBase, IDisposable
    {
        [Inject] public required DialogService DialogService { get; set; }

        protected override void OnInitialized() => DialogService.Changed += OnChanged;

        private void OnChanged() => _ = InvokeAsync(StateHasChanged);

        public void Dispose() => DialogService.Changed -= OnChanged;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            foreach (var dialog in DialogService.Dialogs)
            {
                __builder.OpenElement(0, "div");
                __builder.SetKey(dialog);
                __builder.AddAttribute(1, "class", "b-dialog");
                __builder.OpenComponent(2, dialog.Component);
                __builder.AddAttribute(3, "Data", dialog.Data);
                __builder.AddAttribute(4, "Dialog", dialog);
                __builder.CloseComponent();
                __builder.CloseElement();
            }
        }
    }
}
