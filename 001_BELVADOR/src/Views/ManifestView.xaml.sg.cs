/*
 * Builds the visual tree for one row of a manifest list: a white Frame wrapping a Grid with two
 * rows and seven proportional columns, holding a CheckBox and five Labels. LoadDataTemplate
 * creates every element and layout definition first, registers the named elements in a fresh name
 * scope rooted at the Frame, then configures the Grid's rows and columns before attaching
 * children. The CheckBox is bound to AssetChecked and reports changes to
 * root.Checkboxmain11_CheckedChanged. The Labels show MaterialTypeDescription, AssetId, Quantity,
 * EmptyWeight and Weight from the row's binding context, left to right in columns 2 to 6.
 */
namespace BELVADOR.Views;

public partial class ManifestView : global::Microsoft.Maui.Controls.ContentView
{
    private sealed partial class ManifestItemTemplate
    {
        /// <summary>
        /// Each call builds a complete, independent set of elements, so two rows never share a
        /// control, a layout definition or a name scope. The result is typed as object, but it is
        /// always the Frame that holds the finished Grid. None of the bindings has a source of its
        /// own, so every path resolves against whatever binding context the returned Frame later
        /// receives.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // The first row is sized Auto and the second gets one star of the remaining height. No
            // child sets Grid.Row, so all six children land in row 0, which grows to fit the
            // tallest of them. Row 1 has no content and only absorbs whatever height the Grid is
            // given beyond that.
            global::Microsoft.Maui.Controls.RowDefinition __rowDefinition_1 = new global::Microsoft.Maui.Controls.RowDefinition();
            global::Microsoft.Maui.Controls.RowDefinition __rowDefinition_2 = new global::Microsoft.Maui.Controls.RowDefinition();
            // The seven column widths are 1, 10, 20, 20, 20, 20 and 20 stars, 111 stars in total.
            // Ignoring spacing, a 555-unit-wide Grid gives 5 units to column 0, 50 to the CheckBox
            // column and 100 to each Label column. Column 0 never receives a child, so it only
            // acts as a narrow left margin.
            global::Microsoft.Maui.Controls.ColumnDefinition __columnDefinition_3 = new global::Microsoft.Maui.Controls.ColumnDefinition();
            global::Microsoft.Maui.Controls.ColumnDefinition __columnDefinition_4 = new global::Microsoft.Maui.Controls.ColumnDefinition();
            global::Microsoft.Maui.Controls.ColumnDefinition __columnDefinition_5 = new global::Microsoft.Maui.Controls.ColumnDefinition();
            global::Microsoft.Maui.Controls.ColumnDefinition __columnDefinition_6 = new global::Microsoft.Maui.Controls.ColumnDefinition();
            // These three definitions are added after __columnDefinition_6, so they become column
            // indexes 4, 5 and 6. The Grid numbers its columns by the order in which they are
            // added, not by the numbers in the variable names.
            global::Microsoft.Maui.Controls.ColumnDefinition __columnDefinition_12 = new global::Microsoft.Maui.Controls.ColumnDefinition();
            global::Microsoft.Maui.Controls.ColumnDefinition __columnDefinition_13 = new global::Microsoft.Maui.Controls.ColumnDefinition();
            global::Microsoft.Maui.Controls.ColumnDefinition __columnDefinition_14 = new global::Microsoft.Maui.Controls.ColumnDefinition();
            // The CheckBox goes in column 1. Its IsChecked is bound to AssetChecked, which for
            // this property defaults to a two-way binding, so ticking the box also writes back to
            // the item. Its name is what the template registers and what the StyleId falls back
            // to.
            global::Microsoft.Maui.Controls.CheckBox Checkboxmain11 = new global::Microsoft.Maui.Controls.CheckBox();
            // The Labels are placed by Grid.Column: MaterialTypeDescription in 2,
            // ShipperReference1 (bound to AssetId) in 3, ShipperQuantity (Quantity) in 4,
            // EmptyWeight in 5, and GrossWeight (Weight) in 6. All of them use an 18-point font
            // with no bold or italic and are centred vertically. ShipperReference1's explicit
            // ColumnSpan of 1 keeps it inside column 3.
            global::Microsoft.Maui.Controls.Label MaterialTypeDescription = new global::Microsoft.Maui.Controls.Label();
            global::Microsoft.Maui.Controls.Label ShipperReference1 = new global::Microsoft.Maui.Controls.Label();
            global::Microsoft.Maui.Controls.Label ShipperQuantity = new global::Microsoft.Maui.Controls.Label();
            global::Microsoft.Maui.Controls.Label EmptyWeight = new global::Microsoft.Maui.Controls.Label();
            global::Microsoft.Maui.Controls.Label GrossWeight = new global::Microsoft.Maui.Controls.Label();
            // GridDetails gets the automation id "GridDetails". Its row and column definitions are
            // filled in before any child is added, so each child's Grid.Column already refers to
            // an existing column when it joins Children.
            global::Microsoft.Maui.Controls.Grid GridDetails = new global::Microsoft.Maui.Controls.Grid();
            // FrameDetails has a white background and the automation id "FrameDetails". Its
            // Content is set only after the Grid is fully populated, as the last step before
            // returning, so it receives the finished layout in one assignment.
            global::Microsoft.Maui.Controls.Frame FrameDetails = new global::Microsoft.Maui.Controls.Frame();
            // A new NameScope on every call means each row registers its own "Checkboxmain11",
            // "GrossWeight" and the other names. Registering the same name twice in one scope
            // would clash, and a fresh scope per row prevents that.
            global::Microsoft.Maui.Controls.Internals.NameScope __namescope = new global::Microsoft.Maui.Controls.Internals.NameScope();
            // The scope is attached to the Frame, the root of the returned tree. Looking up a name
            // from this row's Frame therefore resolves to this row's controls rather than another
            // row's.
            global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(FrameDetails, __namescope);
            (__namescope as global::Microsoft.Maui.Controls.Internals.INameScope).RegisterName("Checkboxmain11", Checkboxmain11);
            // StyleId is filled in with the registered name only while it is still null, so a
            // value already set on the element is kept. The same check follows each of the six
            // registrations below.
            if (((global::Microsoft.Maui.Controls.Element)Checkboxmain11).StyleId == null)
            {
                ((global::Microsoft.Maui.Controls.Element)Checkboxmain11).StyleId = "Checkboxmain11";
            }
            (__namescope as global::Microsoft.Maui.Controls.Internals.INameScope).RegisterName("MaterialTypeDescription", MaterialTypeDescription);
            // MaterialTypeDescription is registered and given a StyleId under the same name as its
            // bound property. The name identifies the Label; the binding path set later decides
            // what text it shows.
            if (((global::Microsoft.Maui.Controls.Element)MaterialTypeDescription).StyleId == null)
            {
                ((global::Microsoft.Maui.Controls.Element)MaterialTypeDescription).StyleId = "MaterialTypeDescription";
            }
            (__namescope as global::Microsoft.Maui.Controls.Internals.INameScope).RegisterName("ShipperReference1", ShipperReference1);
            // ShipperReference1 is registered under its own name even though it displays AssetId.
            // Code that looks it up by name must use "ShipperReference1", not the property name.
            if (((global::Microsoft.Maui.Controls.Element)ShipperReference1).StyleId == null)
            {
                ((global::Microsoft.Maui.Controls.Element)ShipperReference1).StyleId = "ShipperReference1";
            }
            (__namescope as global::Microsoft.Maui.Controls.Internals.INameScope).RegisterName("ShipperQuantity", ShipperQuantity);
            // ShipperQuantity is registered under its own name, while its text comes from the
            // Quantity property.
            if (((global::Microsoft.Maui.Controls.Element)ShipperQuantity).StyleId == null)
            {
                ((global::Microsoft.Maui.Controls.Element)ShipperQuantity).StyleId = "ShipperQuantity";
            }
            (__namescope as global::Microsoft.Maui.Controls.Internals.INameScope).RegisterName("EmptyWeight", EmptyWeight);
            // EmptyWeight is registered here and binds to the property of the same name in column
            // 5.
            if (((global::Microsoft.Maui.Controls.Element)EmptyWeight).StyleId == null)
            {
                ((global::Microsoft.Maui.Controls.Element)EmptyWeight).StyleId = "EmptyWeight";
            }
            (__namescope as global::Microsoft.Maui.Controls.Internals.INameScope).RegisterName("GrossWeight", GrossWeight);
            // GrossWeight is the last named element. It is registered as "GrossWeight" but shows
            // the Weight property in column 6.
            if (((global::Microsoft.Maui.Controls.Element)GrossWeight).StyleId == null)
            {
                ((global::Microsoft.Maui.Controls.Element)GrossWeight).StyleId = "GrossWeight";
            }
            ((global::Microsoft.Maui.Controls.BindableObject)FrameDetails).SetValue(global::Microsoft.Maui.Controls.Element.AutomationIdProperty, "FrameDetails");
            ((global::Microsoft.Maui.Controls.BindableObject)FrameDetails).SetValue(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.White);
            ((global::Microsoft.Maui.Controls.BindableObject)GridDetails).SetValue(global::Microsoft.Maui.Controls.Element.AutomationIdProperty, "GridDetails");
            ((global::Microsoft.Maui.Controls.BindableObject)__rowDefinition_1).SetValue(global::Microsoft.Maui.Controls.RowDefinition.HeightProperty, global::Microsoft.Maui.GridLength.Auto);
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.RowDefinition>)((global::Microsoft.Maui.Controls.BindableObject)GridDetails).GetValue(global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty)).Add(__rowDefinition_1);
            ((global::Microsoft.Maui.Controls.BindableObject)__rowDefinition_2).SetValue(global::Microsoft.Maui.Controls.RowDefinition.HeightProperty, new global::Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star));
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.RowDefinition>)((global::Microsoft.Maui.Controls.BindableObject)GridDetails).GetValue(global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty)).Add(__rowDefinition_2);
            ((global::Microsoft.Maui.Controls.BindableObject)__columnDefinition_3).SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Star));
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)((global::Microsoft.Maui.Controls.BindableObject)GridDetails).GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add(__columnDefinition_3);
            ((global::Microsoft.Maui.Controls.BindableObject)__columnDefinition_4).SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(10.0, global::Microsoft.Maui.GridUnitType.Star));
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)((global::Microsoft.Maui.Controls.BindableObject)GridDetails).GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add(__columnDefinition_4);
            ((global::Microsoft.Maui.Controls.BindableObject)__columnDefinition_5).SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(20.0, global::Microsoft.Maui.GridUnitType.Star));
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)((global::Microsoft.Maui.Controls.BindableObject)GridDetails).GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add(__columnDefinition_5);
            ((global::Microsoft.Maui.Controls.BindableObject)__columnDefinition_6).SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(20.0, global::Microsoft.Maui.GridUnitType.Star));
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)((global::Microsoft.Maui.Controls.BindableObject)GridDetails).GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add(__columnDefinition_6);
            ((global::Microsoft.Maui.Controls.BindableObject)__columnDefinition_12).SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(20.0, global::Microsoft.Maui.GridUnitType.Star));
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)((global::Microsoft.Maui.Controls.BindableObject)GridDetails).GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add(__columnDefinition_12);
            ((global::Microsoft.Maui.Controls.BindableObject)__columnDefinition_13).SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(20.0, global::Microsoft.Maui.GridUnitType.Star));
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)((global::Microsoft.Maui.Controls.BindableObject)GridDetails).GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add(__columnDefinition_13);
            ((global::Microsoft.Maui.Controls.BindableObject)__columnDefinition_14).SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(20.0, global::Microsoft.Maui.GridUnitType.Star));
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)((global::Microsoft.Maui.Controls.BindableObject)GridDetails).GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add(__columnDefinition_14);
            // The CheckedChanged handler is subscribed before the IsChecked binding is set. As a
            // result, when a binding context arrives with AssetChecked true, the change from false
            // to true also reaches root.Checkboxmain11_CheckedChanged, not only taps by the user.
            // A context with AssetChecked false leaves IsChecked unchanged and raises no event.
            Checkboxmain11.CheckedChanged += new global::System.EventHandler<global::Microsoft.Maui.Controls.CheckedChangedEventArgs>(root.Checkboxmain11_CheckedChanged);
            ((global::Microsoft.Maui.Controls.BindableObject)Checkboxmain11).SetBinding(global::Microsoft.Maui.Controls.CheckBox.IsCheckedProperty, new global::Microsoft.Maui.Controls.Binding("AssetChecked"));
            ((global::Microsoft.Maui.Controls.BindableObject)Checkboxmain11).SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
            ((global::Microsoft.Maui.Controls.Layout)GridDetails).Children.Add(Checkboxmain11);
            ((global::Microsoft.Maui.Controls.BindableObject)MaterialTypeDescription).SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("MaterialTypeDescription"));
            ((global::Microsoft.Maui.Controls.BindableObject)MaterialTypeDescription).SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
            ((global::Microsoft.Maui.Controls.BindableObject)MaterialTypeDescription).SetValue(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.None);
            ((global::Microsoft.Maui.Controls.BindableObject)MaterialTypeDescription).SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
            ((global::Microsoft.Maui.Controls.BindableObject)MaterialTypeDescription).SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 18.0);
            ((global::Microsoft.Maui.Controls.BindableObject)MaterialTypeDescription).SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 2);
            ((global::Microsoft.Maui.Controls.Layout)GridDetails).Children.Add(MaterialTypeDescription);
            ((global::Microsoft.Maui.Controls.BindableObject)ShipperReference1).SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("AssetId"));
            ((global::Microsoft.Maui.Controls.BindableObject)ShipperReference1).SetValue(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.None);
            ((global::Microsoft.Maui.Controls.BindableObject)ShipperReference1).SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
            ((global::Microsoft.Maui.Controls.BindableObject)ShipperReference1).SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.StartAndExpand);
            ((global::Microsoft.Maui.Controls.BindableObject)ShipperReference1).SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 3);
            ((global::Microsoft.Maui.Controls.BindableObject)ShipperReference1).SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 18.0);
            ((global::Microsoft.Maui.Controls.BindableObject)ShipperReference1).SetValue(global::Microsoft.Maui.Controls.Grid.ColumnSpanProperty, 1);
            ((global::Microsoft.Maui.Controls.Layout)GridDetails).Children.Add(ShipperReference1);
            ((global::Microsoft.Maui.Controls.BindableObject)ShipperQuantity).SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Quantity"));
            ((global::Microsoft.Maui.Controls.BindableObject)ShipperQuantity).SetValue(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.None);
            ((global::Microsoft.Maui.Controls.BindableObject)ShipperQuantity).SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 18.0);
            ((global::Microsoft.Maui.Controls.BindableObject)ShipperQuantity).SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
            ((global::Microsoft.Maui.Controls.BindableObject)ShipperQuantity).SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.StartAndExpand);
            ((global::Microsoft.Maui.Controls.BindableObject)ShipperQuantity).SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 4);
            ((global::Microsoft.Maui.Controls.Layout)GridDetails).Children.Add(ShipperQuantity);
            ((global::Microsoft.Maui.Controls.BindableObject)EmptyWeight).SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("EmptyWeight"));
            ((global::Microsoft.Maui.Controls.BindableObject)EmptyWeight).SetValue(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.None);
            ((global::Microsoft.Maui.Controls.BindableObject)EmptyWeight).SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 18.0);
            ((global::Microsoft.Maui.Controls.BindableObject)EmptyWeight).SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
            ((global::Microsoft.Maui.Controls.BindableObject)EmptyWeight).SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.StartAndExpand);
            ((global::Microsoft.Maui.Controls.BindableObject)EmptyWeight).SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 5);
            ((global::Microsoft.Maui.Controls.Layout)GridDetails).Children.Add(EmptyWeight);
            ((global::Microsoft.Maui.Controls.BindableObject)GrossWeight).SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Weight"));
            ((global::Microsoft.Maui.Controls.BindableObject)GrossWeight).SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 18.0);
            ((global::Microsoft.Maui.Controls.BindableObject)GrossWeight).SetValue(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.None);
            ((global::Microsoft.Maui.Controls.BindableObject)GrossWeight).SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
            ((global::Microsoft.Maui.Controls.BindableObject)GrossWeight).SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.StartAndExpand);
            ((global::Microsoft.Maui.Controls.BindableObject)GrossWeight).SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 6);
            ((global::Microsoft.Maui.Controls.Layout)GridDetails).Children.Add(GrossWeight);
            ((global::Microsoft.Maui.Controls.BindableObject)FrameDetails).SetValue(global::Microsoft.Maui.Controls.ContentView.ContentProperty, GridDetails);
            // The returned Frame is the row's root element. It carries the name scope and contains
            // the Grid with the CheckBox and the five Labels.
            return FrameDetails;
        }
    }
}
