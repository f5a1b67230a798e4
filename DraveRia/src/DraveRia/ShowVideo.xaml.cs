/*
 * Opens a window that takes the shared font style and registers a static handler for
 * "Notification_CheckPoints" with the default notification manager. The handler reads the
 * checkpoint from the notification data.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IxroVo;
using NSSModel;

namespace DraveRia
{
     public partial class ShowVideo : Window
    {
        public ShowVideo()
        {
            InitializeComponent();       
            object tryFindResource = this.FindResource("GlobalFontStyle");
            if (tryFindResource != null)
            {
                this.Style = (Style)tryFindResource;
            }
            

            IxroVo.NotificationManagerManaged.defaultNotificationManager().AddNotification("Notification_CheckPoints", new IxroVo.NotificationHandler(ConnectShowVideo));
        }

        static void ConnectShowVideo(Dictionary<string, Object> theData)
        {
            // The indexer throws if the data has no "CHECKPOINT" entry.
            PMCheckPointType checkPoint = (PMCheckPointType)theData["CHECKPOINT"];
        }
    }



}
