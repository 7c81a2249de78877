/*
 * Edits a background job's frequency and active flag in a dialog and returns them as a new
 * BackgroundJobSetting. OnInitialized copies the job's current settings into a string-based form
 * model, and the EditForm validates that model with data annotations. OnSubmit then parses the
 * frequency and hands the result to the base class. A frequency that fails to parse sets Error,
 * which the form shows, and no result is returned.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Renrorix.Blazor.UI.Controls.Dialogs;
using Renrorix.Blazor.UI.Controls.Components;
using BackgroundJobs.Shared.Models;

namespace Renrorix.Blazor.UI.Ext.BackgroundJobs.Dialogs
{
    public class EditBackgroundJobDialog : DialogWithDataAndResult<BackgroundJobState, BackgroundJobSetting>
    {
        private EditModel Model { get; set; } = new();

        protected override void OnInitialized()
        {
            // TimeSpan.ToString gives the constant format, so five minutes becomes "00:05:00",
            // which TryParse in OnSubmit reads back unchanged.
            Model.Frequency = Data.Settings.Frequency.ToString();
            Model.IsActive = Data.Settings.IsActive;
            base.OnInitialized();
        }

        public void OnSubmit()
        {
            // Reached only after validation passes, so Frequency is non-empty here. TryParse also
            // accepts a bare number as days: "5" becomes five days, not five minutes.
            if (!TimeSpan.TryParse(Model.Frequency, out var frequency))
            {
                Error = new Core.ErrorDetails
                {
                    Message = "Can't parse frequency"
                };

                return;
            }

            var result = new BackgroundJobSetting
            {
                IsActive = Model.IsActive,
                Frequency = frequency,
                Id = Data.Settings.Id
            };

            Result(result);
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<EditForm>(0);
            __builder.AddAttribute(1, "Model", Model);
            // OnValidSubmit fires only when the DataAnnotationsValidator in the form content finds
            // no errors.
            __builder.AddAttribute(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, OnSubmit));
            // The EditContext argument is ignored; BuildFormContent builds the content from this
            // component's own fields.
            __builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            __builder.CloseComponent();
        }

        private void BuildFormContent(RenderTreeBuilder __builder2)
        {
            __builder2.OpenComponent<DataAnnotationsValidator>(4);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(5, "\n    ");
            __builder2.OpenElement(6, "div");
            __builder2.AddAttribute(7, "class", "b-dialog-header");
            __builder2.AddContent(8, "Edit - ");
            __builder2.AddContent(9, Data.HumanName);
            __builder2.CloseElement();
            __builder2.AddMarkupContent(10, "\n    ");
            __builder2.OpenElement(11, "div");
            __builder2.AddAttribute(12, "class", "b-dialog-content");
            __builder2.OpenComponent<AppInput>(13);
            __builder2.AddAttribute(14, "Label", "Frequency");
            __builder2.AddAttribute(15, "ValidationFor", (Expression<Func<string>>)(() => Model.Frequency));
            __builder2.AddAttribute(16, "Value", Model.Frequency);
            __builder2.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => Model.Frequency = value));
            __builder2.AddAttribute(18, "ValueExpression", (Expression<Func<string>>)(() => Model.Frequency));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(19, "\n\n        ");
            __builder2.OpenComponent<AppCheckbox>(20);
            __builder2.AddAttribute(21, "Title", "Is active");
            __builder2.AddAttribute(22, "Value", Model.IsActive);
            __builder2.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<bool>(this, (bool value) => Model.IsActive = value));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(24, "\n\n        ");
            __builder2.OpenComponent<FormError>(25);
            // Error is read at render time, so a parse failure from OnSubmit appears here on the
            // next render.
            __builder2.AddAttribute(26, "Error", Error);
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(27, "\n    <div class=\"divider\"></div>\n    ");
            __builder2.OpenElement(28, "div");
            __builder2.AddAttribute(29, "class", "b-dialog-actions");
            __builder2.OpenComponent<AppIconButton>(30);
            __builder2.AddAttribute(31, "CssClass", "b-card_row-arrow ml-8");
            __builder2.AddAttribute(32, "Icon", "done");
            __builder2.AddAttribute(33, "IsSubmit", true);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(34, "\n        ");
            __builder2.OpenComponent<AppIconButton>(35);
            __builder2.AddAttribute(36, "CssClass", "b-card_row-arrow");
            __builder2.AddAttribute(37, "Icon", "close");
            __builder2.AddAttribute(38, "Click", EventCallback.Factory.Create(this, Close));
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }

        public class EditModel
        {
            /// <summary>
            /// RequiredAttribute rejects null, empty and whitespace-only strings, so such input is
            /// stopped before OnSubmit runs.
            /// </summary>
            [Required]
            public string Frequency { get; set; }

            public bool IsActive { get; set; }
        }
    }
}
