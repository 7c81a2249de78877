// Stand-in for DialogWithDataAndResult of the Renrorix.Blazor.UI.Controls package: the base of a dialog
// that is opened with data and may close with a result.
using Microsoft.AspNetCore.Components;
using Renrorix.Blazor.UI.Core;

namespace Renrorix.Blazor.UI.Controls.Dialogs
{
    public abstract class DialogWithDataAndResult<TData, TResult> : ComponentBase
    {
        [Parameter] public required TData Data { get; set; }

        [Parameter] public required OpenDialog Dialog { get; set; }

        public ErrorDetails? Error { get; set; }

        /// <summary>Closes the dialog, then hands the result to the opener.</summary>
        protected Task Result(TResult result)
        {
            Close();
            return Dialog.OnResult(result);
        }

        protected void Close() => Dialog.Service.Close(Dialog);
    }
}
