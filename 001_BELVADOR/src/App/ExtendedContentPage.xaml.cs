/*
 * Walks a page's logical element tree depth-first and records each element as a POSVisualObject in
 * the page's list. Each record holds its depth, its parent's StyleId, its short type name, its
 * StyleId and its AutomationId. Button and Label text is passed through TranslateText and written
 * back to the control before it is recorded. OnAppearing starts the walk only while _appeared is
 * false, then sets the flag, so a page walks its tree at most once.
 */
using BELVADOR.Services;
using CommunityToolkit.Mvvm.Input;
using BELVADOR.Setting;
using BELVADOR.App.Views.DeviceRegistration;
using BELVADOR.Enum;
using BELVADOR.App.UI.Services;
using BELVADOR.Model;
using System.Collections.Generic;
namespace BELVADOR.App
{
    public class ExtendedContentPage : ContentPage
    {
        /// <summary>
        /// Set to true before the walk starts, so later appearances skip it.
        /// </summary>
        bool _appeared = true;
        /// <summary>
        /// Records are appended during each walk and never cleared here.
        /// </summary>
        List<POSVisualObject> elements = new List<POSVisualObject>();
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!_appeared)
            {
                _appeared = true;
                var data = this;
                // The root is recorded at level 0, with the page title as its parent, or "No Page
                // name" when the title is null.
                GetElements(data, 0, Title == null ? "No Page name": Title.ToString());
            }
       }
        public void GetElements(Element obj, int level, string? parent)
        {
            var ts = obj.ToString();
            // Matching is on the string from ToString, so an element whose string differs from
            // these exact names falls to default with empty Text.
            switch (ts)
            {
                case "Microsoft.Maui.Controls.Button":
                    var button = (Button)obj;
                    button.Text = button.Text == null ? null : TranslateText(button.Text);
                    elements.Add(new POSVisualObject()
                    {
                        Level = level,
                        Parent = parent,
                        TypeId = ts.Replace("Microsoft.Maui.Controls.", ""),
                        StyleId =  obj.StyleId == null ? "" : obj.StyleId.ToString(),
                        AutomationId = obj.AutomationId == null ? "None" : obj.AutomationId.ToString(),
                        Text = button.Text
                    });
                    break;
                case "Microsoft.Maui.Controls.Label":
                    var label = (Label)obj;
                    label.Text = label.Text == null ? null : TranslateText(label.Text);
                    elements.Add(new POSVisualObject()
                    {
                        Level = level,
                        Parent = parent,
                        TypeId = ts.Replace("Microsoft.Maui.Controls.", ""),
                        StyleId = obj.StyleId == null ? "" : obj.StyleId.ToString(),
                        AutomationId = obj.AutomationId == null ? "None" : obj.AutomationId.ToString(),
                        Text = label.Text
                    });
                    break;
                default:
                    elements.Add(new POSVisualObject()
                    {
                        Level = level,
                        Parent = parent,
                        TypeId = ts.Replace("Microsoft.Maui.Controls.", ""),
                        StyleId = obj.StyleId == null ? "" : obj.StyleId.ToString(),
                        AutomationId = obj.AutomationId == null ? "None" : obj.AutomationId.ToString(),
                        Text = ""
                    });
                    break;
            }

            // Each child gets level + 1 and this element's StyleId as its parent, or "" when that
            // StyleId is null.
            foreach (var child in obj.LogicalChildren.Where(x => true))
            {
                GetElements(child, level + 1, obj.StyleId == null ? "" : obj.StyleId.ToString());

            }
        }
        public string TranslateText(string input)
        {
            return input == string.Empty ? input : input;
        }
    }
}
