// Stands in for CommunityToolkit.Maui.Markup: the fluent helpers SyncView builds its rows with
// (Bind with a typed getter, Row/RowSpan/Column/ColumnSpan, Assign, Invoke).
using System.Linq.Expressions;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Markup;

/// <summary>Fluent set-up of bindable objects in code.</summary>
public static class MarkupExtensions
{
    /// <summary>Binds <paramref name="targetProperty"/> to the binding context's member named by <paramref name="getter"/> (e.g. <c>vm => vm.Name</c>).</summary>
    public static TBindable Bind<TBindable, TBindingContext, TSource>(this TBindable bindable, BindableProperty targetProperty,
        Expression<Func<TBindingContext, TSource>> getter, BindingMode mode = BindingMode.Default) where TBindable : BindableObject
    {
        var path = new List<string>();
        for (var body = getter.Body; body is MemberExpression member; body = member.Expression)
            path.Insert(0, member.Member.Name);
        bindable.SetBinding(targetProperty, new Binding(string.Join(".", path), mode));
        return bindable;
    }

    public static T Row<T>(this T bindable, int row) where T : BindableObject { Grid.SetRow(bindable, row); return bindable; }

    public static T RowSpan<T>(this T bindable, int span) where T : BindableObject { Grid.SetRowSpan(bindable, span); return bindable; }

    public static T Column<T>(this T bindable, int column) where T : BindableObject { Grid.SetColumn(bindable, column); return bindable; }

    public static T ColumnSpan<T>(this T bindable, int span) where T : BindableObject { Grid.SetColumnSpan(bindable, span); return bindable; }

    /// <summary>Hands the object out through <paramref name="variable"/> and returns it.</summary>
    public static T Assign<T>(this T bindable, out T variable) where T : BindableObject { variable = bindable; return bindable; }

    /// <summary>Runs <paramref name="action"/> on the object and returns it.</summary>
    public static T Invoke<T>(this T bindable, Action<T> action) where T : BindableObject { action(bindable); return bindable; }
}
