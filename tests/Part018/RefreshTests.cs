using System;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using IxvoTia.OfficeKit.GUIBase.BaseForms;
using IxvoTia.OfficeKit.Plugin.Communication;
using Xunit;

namespace IxvoTia.Tests.Part018
{
    /// <summary>
    /// 018's refresh callback (Wo5MaskOnlyInputWindow) while the window saves: a refresh delivered by the data-base
    /// manager's worker, which holds the refresh service the save refreshes through, must not wait for the save.
    /// </summary>
    public class RefreshTests
    {
        sealed class Window : Wo5MaskOnlyInputWindow
        {
            public int Prefiltered;

            protected override bool WorkingDataSet_RefreshSetPrefilter(DataSet RefreshSet)
            {
                Prefiltered++;
                return false;
            }

            public bool DeliverDuringUpdate()
            {
                WorkingDataSet = new DataSet();
                WorkingDataSet_IsInsideUpdate = true;
                try
                {
                    var sender = new CallbackMessages<DataSet>(this, WorkingDataSet_RefreshCallback);
                    var worker = new Thread(() => WorkingDataSet_RefreshCallback(sender, new DataSet()));
                    worker.Start();
                    return worker.Join(3000);
                }
                finally
                {
                    WorkingDataSet_IsInsideUpdate = false;
                }
            }
        }

        [Fact]
        public void ARefreshFromAnotherThreadDuringTheSaveWaitsNotAndComesAfterIt()
        {
            using (var w = new Window())
            {
                IntPtr handle = w.Handle;
                Assert.True(w.DeliverDuringUpdate());
                Assert.Equal(0, w.Prefiltered);
                Application.DoEvents();
                Assert.Equal(1, w.Prefiltered);
            }
        }

        [Fact]
        public void ARefreshFromAnotherThreadDuringTheSaveOfAWindowWithoutHandleWaitsNotAndComesAfterIt()
        {
            // a window run as a service (028's payment form printed from the payment list) is never shown: no handle
            using (var w = new Window())
            {
                Assert.True(w.DeliverDuringUpdate());
                for (int i = 0; i < 100 && w.Prefiltered == 0; i++) Thread.Sleep(50);
                Assert.Equal(1, w.Prefiltered);
                Assert.False(w.IsHandleCreated);
            }
        }
    }
}
