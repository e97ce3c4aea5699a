/*
 * Checks the container's registrations: a type registration gives a new object on each resolve,
 * RegisterInstance with a type pair keeps one object, and the container resolves itself. It also
 * covers named instances, constructor arguments passed by parameter name, and an instance
 * registered later taking over the plain resolve of a class.
 */
using System.Collections.Generic;
using TALTALOR.Common.Ioc;
using Xunit;

public class IocContainerTests
{
    public interface IShape
    {
    }

    public class Square : IShape
    {
    }

    public interface ICounter
    {
    }

    public class Counter : ICounter
    {
    }

    public class Label
    {
        public Label(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    [Fact]
    public void RegistrationsResolve()
    {
        // IocContainer.Instance is one shared container, so these registrations remain for any
        // later resolve.
        IContainer container = IocContainer.Instance.RegisterType<IShape, Square>().RegisterInstance<ICounter, Counter>();
        Assert.IsType<Square>(container.Resolve<IShape>());
        Assert.NotSame(container.Resolve<IShape>(), container.Resolve(typeof(IShape)));
        Assert.Same(container.Resolve<ICounter>(), container.Resolve<ICounter>());
        Assert.Same(container, container.Resolve<IContainer>());

        var square = new Square();
        container.RegisterInstance(typeof(IShape), square, "n");
        Assert.Same(square, container.Resolve(typeof(IShape), "n"));
        // The dictionary key "text" matches the constructor's parameter name.
        Assert.Equal("given", container.Resolve<Label>(new Dictionary<string, object> { { "text", "given" } }).Text);
        container.RegisterInstance(typeof(Label), new Label("plain"));
        Assert.Equal("plain", container.Resolve<Label>().Text);
    }
}
