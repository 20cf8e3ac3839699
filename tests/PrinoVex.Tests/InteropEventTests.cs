/*
 * Checks the Redemption event providers that relay COM connection-point events as .NET events. A
 * fake connection point records the interface id asked for, hands out cookies 1, 2, 3 in Advise
 * order and lets the test call the sinks directly. Each test subscribes two handlers, raises
 * events through the sinks, then removes one handler and disposes the provider. Each removal is
 * expected to unadvise that handler's cookie.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using Redemption;
using Xunit;

public class InteropEventTests
{
    /// <summary>A connection point that records Advise/Unadvise and raises events on its sinks.</summary>
    class FakeConnectionPoint : IConnectionPointContainer, IConnectionPoint
    {
        public Guid Riid;
        public Dictionary<int, object> Sinks = new Dictionary<int, object>();
        public List<int> Unadvised = new List<int>();
        /// <summary>
        /// Last cookie handed out; the first Advise gets 1.
        /// </summary>
        int m_iNext;

        /// <summary>
        /// Records the requested interface and returns itself as the connection point.
        /// </summary>
        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) { Riid = riid; ppCP = this; }
        public void Advise(object pUnkSink, out int pdwCookie) { pdwCookie = ++m_iNext; Sinks[pdwCookie] = pUnkSink; }
        public void Unadvise(int dwCookie) { Sinks.Remove(dwCookie); Unadvised.Add(dwCookie); }
        /// <summary>
        /// ToList snapshots the sinks, so a call that unadvises does not change the dictionary
        /// while it is enumerated.
        /// </summary>
        public void Raise<T>(Action<T> p_Call) { foreach (object objSink in Sinks.Values.ToList()) p_Call((T)objSink); }
        /// <summary>
        /// The members below throw if called.
        /// </summary>
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }
        public void GetConnectionInterface(out Guid pIID) { throw new NotSupportedException(); }
        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { throw new NotSupportedException(); }
        public void EnumConnections(out IEnumConnections ppEnum) { throw new NotSupportedException(); }
    }

    [Fact]
    public void ItemsEventsReachTheSubscriberAndUnadviseOnRemove()
    {
        var cp = new FakeConnectionPoint();
        var provider = new IRDOItemsEvents_EventProvider(cp);
        var got = new List<string>();
        IRDOItemsEvents_ItemAddEventHandler onAdd = m => got.Add("add " + m.Subject);
        IRDOItemsEvents_ItemRemoveEventHandler onRemove = k => got.Add("remove " + k);
        // Subscribing ItemAdd then ItemRemove gets cookies 1 and 2, as the Unadvised checks show.
        provider.ItemAdd += onAdd;
        provider.ItemRemove += onRemove;

        Assert.Equal(typeof(IRDOItemsEvents).GUID, cp.Riid);
        cp.Raise<IRDOItemsEvents>(s => s.ItemAdd(new RDOMail { Subject = "Hi" }));
        cp.Raise<IRDOItemsEvents>(s => s.ItemRemove("K1"));
        // ItemChange has no subscriber, so got keeps two entries.
        cp.Raise<IRDOItemsEvents>(s => s.ItemChange(new RDOMail()));
        Assert.Equal(new[] { "add Hi", "remove K1" }, got);

        provider.ItemAdd -= onAdd;
        // Removing the add handler unadvises cookie 1, so the next add event reaches no one.
        Assert.Equal(new[] { 1 }, cp.Unadvised);
        cp.Raise<IRDOItemsEvents>(s => s.ItemAdd(new RDOMail { Subject = "Again" }));
        Assert.Equal(2, got.Count);

        provider.Dispose();
        // Dispose unadvises the remaining cookie 2.
        Assert.Equal(new[] { 1, 2 }, cp.Unadvised);
    }

    [Fact]
    public void FolderDialogEventsPassCancelBackAndUnadviseOnRemove()
    {
        var cp = new FakeConnectionPoint();
        var provider = new IRDOSelectFoldersDialogEvents_EventProvider(cp);
        var folder = new RDOFolder();
        RDOFolder shown = null;
        IRDOSelectFoldersDialogEvents_OnShowFolderEventHandler onShow = (RDOFolder f, ref bool c) => { shown = f; c = true; };
        IRDOSelectFoldersDialogEvents_OnBeforeCloseEventHandler onClose = (ref bool c) => c = true;
        // onShow gets cookie 1 and onClose gets cookie 2.
        provider.OnShowFolder += onShow;
        provider.OnBeforeClose += onClose;

        Assert.Equal(typeof(IRDOSelectFoldersDialogEvents).GUID, cp.Riid);
        bool cancel = false;
        // cancel travels by ref through the sink to the handler and back.
        cp.Raise<IRDOSelectFoldersDialogEvents>(s => s.OnShowFolder(folder, ref cancel));
        Assert.Same(folder, shown);
        Assert.True(cancel);

        provider.OnBeforeClose -= onClose;
        // Removing onClose unadvises cookie 2, so the next raise leaves cancel false.
        Assert.Equal(new[] { 2 }, cp.Unadvised);
        cancel = false;
        cp.Raise<IRDOSelectFoldersDialogEvents>(s => s.OnBeforeClose(ref cancel));
        Assert.False(cancel);

        provider.Dispose();
        // Dispose then unadvises cookie 1, appended after 2.
        Assert.Equal(new[] { 2, 1 }, cp.Unadvised);
    }
}
