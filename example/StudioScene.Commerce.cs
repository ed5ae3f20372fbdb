/*
 * Adds the licence, update, news and link buttons to the studio's existing controller objects and
 * binds each click to a handler through a runtime listener, plus a paste listener on the
 * controller's object. It returns the scene so it can chain after Build. A second call returns at
 * once because RegisterButton is already set, so no duplicate listeners are added.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The studio scene's licence, update, news and link buttons and the paste shortcut (the handlers the scene wires by hand).
    public partial class StudioScene
    {
        public Button RegisterButton, RemoveLicenceButton, ClearRestButton, DownloadButton, NewsReadButton;
        public readonly Dictionary<string, Button> Links = new Dictionary<string, Button>();

        /// <summary>
        /// The click is bound in code rather than as a persistent listener, so Instantiate does not
        /// carry it into copies.
        /// </summary>
        Button Wire(string name, Transform parent, UnityEngine.Events.UnityAction call)
        {
            var b = Ui<Button>(name, parent);
            b.onClick.AddListener(call);
            return b;
        }

        public StudioScene Commerce()
        {
            if (RegisterButton != null)
                return this;
            var c = Control;
            // The Links container goes under the parent of the NotRegistered object.
            var canvas = c.NotRegistered.transform.parent;
            RegisterButton = Wire("Register", c.NotRegistered.transform, c.OnRegister);
            RemoveLicenceButton = Wire("RemoveLicence", c.Registered.transform, c.ClearLiceane);
            ClearRestButton = Wire("ClearRest", c.Reset.transform, c.ClearRest);
            DownloadButton = Wire("Download", Manager.diffVersionPanel.transform, Manager.DownloadNewVersion);
            NewsReadButton = Wire("MarkRead", News.mNewsSpawnLocation.parent, News.SetNotificationDotInActive);
            c.gameObject.AddComponent<PasteListner>();
            var links = Ui("Links", canvas).transform;
            // Two of the link handlers come from objects other than the controller:
            // Settings.SendEmail and Manager.OpenWebsite.
            foreach (var (name, call) in new (string, UnityEngine.Events.UnityAction)[] { ("shareFB", c.shareFB), ("shareTW", c.shareTW),
                ("SupportEmail", c.SupportEmail), ("ContactUSFB", c.ContactUSFB), ("ContactUSTW", c.ContactUSTW), ("SendEmail", Settings.SendEmail),
                ("OpenWebsite", Manager.OpenWebsite) })
                Links[name] = Wire(name, links, call);
            return this;
        }
    }
}
