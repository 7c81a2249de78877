// Stand-in for ErrorDetails of the Renrorix.Blazor.UI controls package: an error to show in a form.
namespace Renrorix.Blazor.UI.Core
{
    public class ErrorDetails
    {
        public string? Message { get; set; }
    }
}
