// Stand-in for the dialog service of the Renrorix.Blazor.UI.Controls package: keeps the open dialogs
// that DialogHost renders.
using Microsoft.AspNetCore.Components;
using Renrorix.Blazor.UI.Controls.Interfaces;

namespace Renrorix.Blazor.UI.Controls.Dialogs
{
    /// <summary>One open dialog: its component, its data and the opener's callback for a result.</summary>
    public record OpenDialog(DialogService Service, Type Component, object? Data, Func<object?, Task> OnResult);

    public class DialogService : IDialogService
    {
        public List<OpenDialog> Dialogs { get; } = new();

        public event Action? Changed;

        public void Open<TDialog, TData>(TData data) where TDialog : IComponent =>
            Add(new OpenDialog(this, typeof(TDialog), data, _ => Task.CompletedTask));

        public void Open<TDialog, TData, TResult>(TData data, Func<TResult, Task> onResult) where TDialog : IComponent =>
            Add(new OpenDialog(this, typeof(TDialog), data, result => onResult((TResult)result!)));

        public void Close(OpenDialog dialog)
        {
            Dialogs.Remove(dialog);
            Changed?.Invoke();
        }

        private void Add(OpenDialog dialog)
        {
            Dialogs.Add(dialog);
            Changed?.Invoke();
        }
    }
}
