/*
 * Builds a devices page in code that lets the user add Alnitak devices and remove any device
 * except key 0. Rendering reads the keys from DeviceManager to fill a drop-down list. Each change
 * goes through the Add and Remove handlers, which call DeviceManager, show a toast, and signal the
 * injected menu refresh service. Component state ties the parts together: the selected key and a
 * checkbox flag that must be set before the Remove button is enabled. OnInitialized preselects the
 * newest key so the first render shows a candidate for removal.
 */
using Alpaca.Alnitak.Data;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

namespace Alpaca.Alnitak.Pages
{
    [Route("/devices")]
    public class Devices : ComponentBase
    {
        /// <summary>
        /// The add section takes sequence numbers 0–11, the separator takes 12, and the remove
        /// section takes 13 onward. Renumbering or reordering these calls changes how the renderer
        /// matches old and new frames when it diffs.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            BuildAddSection(builder);
            builder.AddMarkupContent(12, "\r\n\r\n");
            BuildRemoveSection(builder);
        }

        private void BuildAddSection(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "fieldset");
            builder.AddMarkupContent(1, "<legend>Add additional Alnitak</legend>\r\n    ");
            builder.AddMarkupContent(2, "<p>This driver can allow you to connect multiple Alnitak Devices to a single computer. Each one is added as a new Alpaca device.</p>\r\n    ");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "grid-container-two");
            builder.AddMarkupContent(5, "<div class=\"grid-item-right\"><span>Add new Alnitak:</span></div>\r\n        ");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "grid-item-left");
            builder.OpenElement(8, "button");
            // Because the callback uses this component as its receiver, the component re-renders
            // after AddAlnitak returns. That re-render picks up the new SelectedAlnitak.
            builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddAlnitak));
            builder.AddAttribute(10, "style", "min-width:12ch; vertical-align:middle;");
            builder.AddContent(11, "Add");
            builder.CloseElement(); // button
            builder.CloseElement(); // grid-item-left

            builder.CloseElement(); // grid-container-two
            builder.CloseElement(); // fieldset
        }

        private void BuildRemoveSection(RenderTreeBuilder builder)
        {
            builder.OpenElement(13, "fieldset");
            builder.AddMarkupContent(14, "<legend>Remove existing Alnitak</legend>\r\n    ");
            builder.AddMarkupContent(15, "<p>You can remove an existing Device from here if you no longer want to attach it to this computer. You cannot remove the first Alpaca device which is 0. Check the box to allow the removal.</p>\r\n    ");

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "grid-container-two");

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "grid-item-right");
            builder.OpenElement(20, "select");
            builder.AddAttribute(21, "style", "width:100%;max-width:11ch;");
            // This is a two-way binding. The value attribute comes from SelectedAlnitak, and the
            // change handler parses the chosen option's text back into an int.
            builder.AddAttribute(22, "value", BindConverter.FormatValue(SelectedAlnitak));
            builder.AddAttribute(23, "onchange", EventCallback.Factory.CreateBinder(this, value => SelectedAlnitak = value, SelectedAlnitak));
            // This tells the renderer that the browser changes the value attribute itself, so the
            // next diff compares against what the user picked.
            builder.SetUpdatesAttributeName("value");
            // The same sequence numbers repeat on every pass of this loop; they mark the position
            // in the code, not one per option.
            foreach (int key in DeviceManager.GetKeys())
            {
                // Key 0 is left out so the default device can never be chosen for removal. Because
                // of that, a SelectedAlnitak of 0 matches no option.
                if (key != 0)
                {
                    builder.OpenElement(24, "option");
                    builder.AddAttribute(25, "value", key);
                    builder.AddContent(26, "Alnitak ");
                    builder.AddContent(27, key);
                    builder.CloseElement(); // option
                }
            }
            builder.CloseElement(); // select
            builder.CloseElement(); // grid-item-right

            builder.AddMarkupContent(28, "\r\n        ");

            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", "grid-item-left");
            builder.OpenElement(31, "input");
            builder.AddAttribute(32, "type", "checkbox");
            builder.AddAttribute(33, "checked", BindConverter.FormatValue(EnableRemove));
            builder.AddAttribute(34, "onchange", EventCallback.Factory.CreateBinder(this, value => EnableRemove = value, EnableRemove));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement(); // input
            builder.AddMarkupContent(35, "\r\n            ");
            builder.OpenElement(36, "button");
            builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RemoveAlnitak));
            builder.AddAttribute(38, "style", "min-width:12ch; vertical-align:middle;");
            // The Remove button stays disabled until the checkbox sets EnableRemove. The checkbox
            // acts as a confirmation step before a removal.
            builder.AddAttribute(39, "disabled", RemoveDisabled);
            builder.AddContent(40, "Remove");
            builder.CloseElement(); // button
            builder.CloseElement(); // grid-item-left

            builder.CloseElement(); // grid-container-two
            builder.CloseElement(); // fieldset
        }

        /// <summary>
        /// This starts as false, so the Remove button is disabled on the first render and again
        /// after each removal.
        /// </summary>
        private bool EnableRemove { get; set; } = false;

        private bool RemoveDisabled
        {
            get
            {
                return !EnableRemove;
            }
        }

        public void AddAlnitak()
        {
            try
            {
                DeviceManager.AddNewInstance();
                StateHasChanged();
                DisplaySuccess("New Alnitak Added!");
                // The selection only moves when a device other than key 0 exists. For example,
                // keys {0, 1, 2} select 2, the device just added if keys grow upward.
                if (DeviceManager.GetKeys().Count > 1)
                {
                    SelectedAlnitak = DeviceManager.GetKeys().Max();
                }
                menuRefresh.Changed();
            }
            catch (Exception e)
            {
                // Any exception from DeviceManager or the menu refresh is shown only as an error
                // toast, so the page stays usable.
                DisplayError(e.Message);

            }
        }

        /// <summary>
        /// A removal needs a nonzero selection that is still among the keys. If the key has gone,
        /// nothing is removed, but the selection and the checkbox are still reset.
        /// </summary>
        public void RemoveAlnitak()
        {
            try
            {
                if (SelectedAlnitak != 0)
                {
                    if (DeviceManager.GetKeys().Any(h => h == SelectedAlnitak))
                    {
                        DeviceManager.RemoveInstance(SelectedAlnitak);
                        DisplaySuccess("Removed Alnitak!");
                        menuRefresh.Changed();
                    }
                    // The selection moves to the newest key still there, as after an add; with only
                    // device 0 left that is 0, so the list shows what a further removal would take.
                    SelectedAlnitak = DeviceManager.GetKeys().Max();
                    // Clearing the flag disables the Remove button again, so each removal needs
                    // the box checked once more.
                    EnableRemove = false;
                    StateHasChanged();
                }
                else
                {
                    DisplayWarning("You cannont remove the default hub.");
                }
            }
            catch (Exception e)
            {
                DisplayError(e.Message);
            }
        }

        private int SelectedAlnitak { get; set; } = 0;

        /// <summary>
        /// This helper and the two after it catch any exception from the toast service. The
        /// handlers that call them still finish their own work even when no toast can be shown.
        /// </summary>
        private void DisplayError(string error)
        {
            try
            {
                toastService.ShowError(error);
            }
            catch
            {
                // No provider
            }
        }

        private void DisplayWarning(string message)
        {
            try
            {
                toastService.ShowWarning(message);
            }
            catch
            {
                // No provider
            }
        }

        private void DisplaySuccess(string message)
        {
            try
            {
                toastService.ShowSuccess(message);
            }
            catch
            {
                // No provider
            }
        }
        [Inject] private MenuRefreshService menuRefresh { get; set; }

        [Inject] private IToastService toastService { get; set; }

        /// <summary>
        /// The check runs only while the selection is still at its default of 0. For example, keys
        /// {0, 3, 5} select 5, while keys {0} leave the selection at 0.
        /// </summary>
        protected override void OnInitialized()
        {
            if (SelectedAlnitak == 0)
            {
                if (DeviceManager.GetKeys().Count > 1 )
                {
                    SelectedAlnitak = DeviceManager.GetKeys().Max();
                }
            }
            base.OnInitialized();
        }
    }
}
