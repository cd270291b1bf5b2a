/*
 * Tests the strong and weak event classes through their shared base class, along with the weak
 * event bags and the sink that records raised arguments. Most tests run once for each event class,
 * so both must agree on duplicate subscriptions, removal by subscriber or by handler, clearing,
 * and handler exceptions. The static call list is shared across tests and is cleared at the start
 * of each test that reads it.
 */
using System.Runtime.CompilerServices;
using LORDATRA.NetExtension.Misc;
using LORDATRA.NetExtension.Misc.Events;
using Xunit;

namespace LORDATRA.NetExtension.Tests;

public class EventTests
{
    private static readonly List<string> StaticCalls = new();

    private static void OnStaticTyped(object sender, string args) => StaticCalls.Add("static typed:" + args);

    private static void OnStaticUntyped(object sender, EventArgs args) => StaticCalls.Add("static untyped");

    private static void OnStaticAction() => StaticCalls.Add("static action");

    private sealed class Subscriber
    {
        public static int CollectableCalls;
        public readonly List<string> Calls = new();
        public object LastSender;

        public void OnTyped(object sender, string args)
        {
            LastSender = sender;
            Calls.Add("typed:" + args);
        }

        public void OnUntyped(object sender, EventArgs args) => Calls.Add("untyped");

        public void OnAction() => Calls.Add("action");

        public void OnThrow() => throw new InvalidOperationException("handler failed");

        public void OnCollectable() => Interlocked.Increment(ref CollectableCalls);
    }

    /// <summary>
    /// Returning the shared base lets each theory run the same steps against both classes.
    /// </summary>
    private static EventBase<string> Create(bool weak) => weak ? new WeakReferencedEvent<string>() : new Event<string>();

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Events(bool weak)
    {
        StaticCalls.Clear();
        var ev = Create(weak);
        var subscriber = new Subscriber();
        ev.Add(subscriber.OnTyped);
        // The second Add of the same handler is ignored: "typed:x" appears once.
        ev.Add(subscriber.OnTyped);
        // AddAction accepts both an (object, EventArgs) handler and a parameterless one.
        ev.AddAction(subscriber.OnUntyped);
        ev.AddAction(subscriber.OnAction);
        ev.Add(OnStaticTyped);
        ev.AddAction(OnStaticUntyped);
        ev.AddAction(OnStaticAction);

        ev.Raise(this, "x");

        Assert.Same(this, subscriber.LastSender);
        Assert.Equal(new[] { "typed:x", "untyped", "action" }, subscriber.Calls);
        Assert.Equal(new[] { "static typed:x", "static untyped", "static action" }, StaticCalls);

        // Removing the subscriber drops all three of its handlers at once, while static handlers
        // go one by one and HasSubscribers stays true until the last is removed.
        ev.Remove(subscriber);
        ev.Remove(OnStaticTyped);
        ev.RemoveAction(OnStaticUntyped);
        Assert.True(ev.HasSubscribers);
        ev.RemoveAction(OnStaticAction);
        Assert.False(ev.HasSubscribers);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RemoveAndClear_StopEachHandler(bool weak)
    {
        var ev = Create(weak);
        var subscriber = new Subscriber();
        ev.Add(subscriber.OnTyped);
        ev.AddAction(subscriber.OnUntyped);
        ev.AddAction(subscriber.OnAction);

        // Removing by handler leaves the subscriber's other handlers in place.
        ev.Remove(subscriber.OnTyped);
        ev.RemoveAction(subscriber.OnUntyped);
        ev.Raise(this, "x");
        Assert.Equal(new[] { "action" }, subscriber.Calls);

        ev.Clear();
        ev.Raise(this, "y");
        Assert.Equal(new[] { "action" }, subscriber.Calls);
        Assert.False(ev.HasSubscribers);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ThrowingHandler_ReachesBothSinksAndTheNextHandlersStillRun(bool weak)
    {
        var ev = Create(weak);
        var subscriber = new Subscriber();
        ev.AddAction(subscriber.OnThrow);
        ev.AddAction(subscriber.OnAction);

        var unhandled = new List<ExceptionEventArgs>();
        var fromEvents = new List<Exception>();
        // The sinks are static, so each handler keeps only reports from this event, and the
        // finally block unsubscribes so other tests are not reached.
        Action<object, ExceptionEventArgs> onUnhandled = (catcher, args) => { if (catcher == ev) unhandled.Add(args); };
        Action<IEventBase, Exception> onEventException = (source, e) => { if (source == ev) fromEvents.Add(e); };
        UnhandledExceptionSink.ExceptionOccurred += onUnhandled;
        EventExceptionSource.ExceptionOccurred += onEventException;
        try
        {
            ev.Raise(this, "x");
        }
        finally
        {
            UnhandledExceptionSink.ExceptionOccurred -= onUnhandled;
            EventExceptionSource.ExceptionOccurred -= onEventException;
        }

        // The throwing handler does not stop the one after it.
        Assert.Equal(new[] { "action" }, subscriber.Calls);
        var args = Assert.Single(unhandled);
        Assert.Equal("handler failed", args.Exception.Message);
        // ExceptionSource is the handler's target object, and the same exception instance reaches
        // the event-exception source.
        Assert.Same(subscriber, args.ExceptionSource);
        Assert.Same(args.Exception, Assert.Single(fromEvents));
    }

    /// <summary>
    /// NoInlining keeps the Subscriber out of the test method's own frame, so no local there holds
    /// it once this call returns.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void SubscribeCollectable(EventBase<string> ev) => ev.AddAction(new Subscriber().OnCollectable);

    [Fact]
    public void WeakEvent_ForgetsACollectedSubscriberAndRefusesAClosure()
    {
        var ev = new WeakReferencedEvent<string>();
        SubscribeCollectable(ev);
        // Collecting, waiting for finalizers and collecting again gives the unreferenced
        // subscriber every chance to be reclaimed before the raise.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        GC.Collect();

        ev.Raise(this, "x");
        Assert.Equal(0, Subscriber.CollectableCalls);

        var local = 0;
        // A lambda that captures a local is refused with ArgumentException.
        Assert.Throws<ArgumentException>(() => ev.AddAction(() => local++));
    }

    [Fact]
    public void WeakEventBags_AddRemoveRaiseAndIgnoreNull()
    {
        StaticCalls.Clear();
        var subscriber = new Subscriber();
        var bag = new WeakReferencedEventBag();
        // Null is ignored by both Add and Remove.
        bag.Add(null);
        bag.Add(OnStaticUntyped);
        bag.Add(subscriber.OnUntyped);
        bag.Raise(this, EventArgs.Empty);
        bag.Remove(OnStaticUntyped);
        bag.Remove(null);
        bag.Raise(this, EventArgs.Empty);
        // The static handler ran only on the first raise, and the instance handler ran on both.
        Assert.Equal(new[] { "static untyped" }, StaticCalls);
        Assert.Equal(new[] { "untyped", "untyped" }, subscriber.Calls);

        var typedBag = new WeakReferencedEventBag<string>();
        // Raising with no subscribers has no effect.
        typedBag.Raise(this, "nobody");
        typedBag.Add(null);
        typedBag.Add(subscriber.OnTyped);
        typedBag.Raise(this, "a");
        typedBag.Remove(subscriber.OnTyped);
        typedBag.Raise(this, "b");
        Assert.Equal(new[] { "untyped", "untyped", "typed:a" }, subscriber.Calls);
    }

    [Fact]
    public void EventSink_KeepsTheLastItemsUntilDisposed()
    {
        var ev = new Event<string>();
        var added = 0;
        // With a limit of two, only the last two arguments are kept.
        using var sink = new EventSink<string>(ev, maxItemsInList: 2);
        sink.OnAdded += (sender, args) => added++;

        ev.Raise(this, "a");
        ev.Raise(this, "b");
        ev.Raise(this, "c");
        sink.Dispose();
        ev.Raise(this, "d");

        Assert.Equal(new[] { "b", "c" }, sink.ReceivedEventArgs.Execute(x => x.ToArray()));
        // OnAdded fires for each of the three raises, even when an older item was dropped.
        Assert.Equal(3, added);
        // Disposing unsubscribes the sink, so "d" is not recorded and the event has no subscribers
        // left.
        Assert.False(ev.HasSubscribers);
    }
}
