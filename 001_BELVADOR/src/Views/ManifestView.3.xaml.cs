/*
 * Builds the manifest view and binds its XAML to the supplied view model.
 */
using BELVADOR.ViewModels.Manifest;

namespace BELVADOR.Views;
public partial class ManifestView : ContentView
{
	public ManifestView(ManifestViewModel collectionViewModel)
	{
		InitializeComponent();

		BindingContext = collectionViewModel;
	}
}
