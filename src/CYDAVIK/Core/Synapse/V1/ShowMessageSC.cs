/*
 * Opens a window through the WindowsManager: either a prefab by name (windowStyle) driven by a
 * Window subclass (controllerType) with its arguments, or a message window with title, message,
 * button labels, images and a callback that receives the pressed button's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
    public class ShowMessageSC : SynapseCommand
    {
        public string title;
        public string message;

        /// <summary>Name of the window prefab; null for the default message window.</summary>
        public string windowStyle;

        /// <summary>Window subclass added to the prefab when it has no Window of its own.</summary>
        public Type controllerType;
        public List<object> arguments;
        public Action<string> callbackAction;
        public List<string> lables;
        public List<Texture2D> images;
        public bool blockClose;

        /// <summary>Keeps the window centred on the screen even while the shell panel is shown.</summary>
        public bool ignoreShellOffsetX;

        public ShowMessageSC()
        {
        }

        public ShowMessageSC(string windowStyle, Type controllerType, List<object> arguments = null, bool blockClose = false)
        {
            this.windowStyle = windowStyle;
            this.controllerType = controllerType;
            this.arguments = arguments;
            this.blockClose = blockClose;
        }

        public ShowMessageSC(string windowStyle, Type controllerType, Action<string> callbackAction)
        {
            this.windowStyle = windowStyle;
            this.controllerType = controllerType;
            this.callbackAction = callbackAction;
        }

        public ShowMessageSC(string message, string title = null, string windowStyle = null, Action<string> callbackAction = null,
            List<string> lables = null, List<Texture2D> images = null, Type controllerType = null, bool blockClose = false)
        {
            this.message = message;
            this.title = title;
            this.windowStyle = windowStyle;
            this.callbackAction = callbackAction;
            this.lables = lables;
            this.images = images;
            this.controllerType = controllerType;
            this.blockClose = blockClose;
        }

        public ShowMessageSC(string message, string title, WindowStyle windowStyle, Action<string> callbackAction = null,
            List<string> lables = null, List<Texture2D> images = null, Type controllerType = null, bool blockClose = false)
            : this(message, title, WindowsManager.WindowStyleToPrefabName(windowStyle), callbackAction, lables, images, controllerType, blockClose)
        {
        }

        /// <summary>
        /// Older form: only the text and the title are used; the remaining values have no counterpart
        /// in the window manager.
        /// </summary>
        public ShowMessageSC(string text, string title, object buttonText, object excitingTextComponents, object excitingTexts,
            object buttonTextures, object messageTextComponentType, bool useImage)
            : this(text, title)
        {
        }
    }
}
