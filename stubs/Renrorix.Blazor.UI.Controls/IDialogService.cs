// Stand-in for IDialogService of the Renrorix.Blazor.UI.Controls package: opens a dialog component with
// its data, and optionally hands its result back.
using Microsoft.AspNetCore.Components;

namespace Renrorix.Blazor.UI.Controls.Interfaces
{
    public interface IDialogService
    {
        void Open<TDialog, TData>(TData data) where TDialog : IComponent;

        void Open<TDialog, TData, TResult>(TData data, Func<TResult, Task> onResult) where TDialog : IComponent;
    }
}
