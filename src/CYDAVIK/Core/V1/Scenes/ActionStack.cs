/*
 * Keeps a back-button history of reversible commands that arrive over the synapse transmitter, and
 * undoes the newest one when the native back button is pressed. Reversible commands are pushed
 * unless they repeat the top scene, are marked not to stack, or come from going back. Reset scenes
 * clear the history before stacking. Back presses are ignored while a popup, webview, scene loader
 * or loading indicator blocks them; otherwise they are handled one frame later. Logout and session
 * end empty the stack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using System;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.ConnectivityManager;

namespace CYDAVIK.Core.V1.Scenes
{
    class ActionStack : MonoBehaviour, 
                        ISynapseListener <LogoutSC>, 
                        ISynapseListener <EndSessionSC>, 
                        ISynapseListener < NativeBackButtonPressedSC >, 
                        ISynapseListener <HandleReversableCommandSC>,
                        ISynapseListener <PopupInstantiatedSC>,
                        ISynapseListener <AllPopupsDestroyedSC>,
                        ISynapseListener <WebviewCanGoBackSC>
    {
        // This is what we will use as the back button stack        
        Stack<ISynapseReversalCommand> m_reversableCommands;
        /// <summary>
        /// When the popped LoadSceneSC names one of these scenes, a back press sends
        /// ActionStackIsEmptySC and puts the command back instead of reversing it.
        /// </summary>
        List<string> m_scenesToExit = new List<string> { "TeacherLanding" };

        /// <summary>
        /// Set by PopupInstantiatedSC and cleared by AllPopupsDestroyedSC; while true, both back
        /// presses and new reversible commands are ignored.
        /// </summary>
        private bool m_popupsActive = false;
        /// <summary>
        /// Null until a WebviewCanGoBackSC arrives; once set, a false result from it blocks back
        /// handling.
        /// </summary>
        private Func<bool> m_webviewCanGoBackDelegate;

        void Awake ()
        {
            m_reversableCommands = new Stack <ISynapseReversalCommand> ();
        }

        IEnumerator WaitOneFrameForBackButton ()
        {            
            yield return null;
            if ( m_reversableCommands.Count == 0 )
            {
                Transmitter.instance.Send ( new ActionStackIsEmptySC () );
            }
            else
            {
                // The bottom entry is never reversed. For example, with [Home, Lessons], Lessons
                // is popped and reversed because one entry remains. With [Home], Home is popped,
                // the count becomes 0, and Home is pushed back with an empty signal. A non-scene
                // command leaves the name null, and the list's Contains then returns false for it.
                var commadToReverse = m_reversableCommands.Pop ();
                string currentSceneName = null;
                if ( commadToReverse is LoadSceneSC )
                {
                    currentSceneName = ( commadToReverse as LoadSceneSC ).m_scene;
                }

                if ( m_reversableCommands.Count == 0 || m_scenesToExit.Contains ( currentSceneName ) )
                {
                    Transmitter.instance.Send ( new ActionStackIsEmptySC () );
                    m_reversableCommands.Push ( commadToReverse );
                }
                else
                {
                    commadToReverse.ReverseThisCommand ();
                }
            }
        }

        public void HandleSC ( NativeBackButtonPressedSC command )
        {
            bool webviewAllowsBack = true;

            //false if webview is open
            if ( m_webviewCanGoBackDelegate != null )
            {
                webviewAllowsBack = m_webviewCanGoBackDelegate ();
            }

            // && binds tighter than ||, so the loading check only runs when an indicator exists;
            // offline with an empty stack, the press is dropped without sending
            // ActionStackIsEmptySC.
            if ( m_popupsActive
                || !webviewAllowsBack
                || Core.V1.Scenes.SceneLoader.instance.CanGoBack () == false 
                || LoadingIndicatorHandler.instance != null && LoadingIndicatorHandler.instance.IsShowing()
                || ( ConnectivityManager.ConnectivityManager.Instance.HasConnection == false && m_reversableCommands.Count == 0 ) )
            {
                return;
            }

            StartCoroutine ( WaitOneFrameForBackButton () );
            return;
        }


        public void HandleSC ( PopupInstantiatedSC command )
        {
            m_popupsActive = true;
        }

        public void HandleSC ( AllPopupsDestroyedSC command )
        {
            m_popupsActive = false;
        }

        public void HandleSC ( WebviewCanGoBackSC command ) 
        {
            m_webviewCanGoBackDelegate = command.m_canGoBackDelegate;
        }

        public void HandleSC ( LogoutSC command )
        {
            ClearActionStack ();
        }

        public void HandleSC ( EndSessionSC command )
        {
            ClearActionStack ();
        }

        public void HandleSC ( HandleReversableCommandSC command )
        {
            // Commands that arrive while popups are up neither clear nor extend the history.
            if ( m_popupsActive )
                return;

            var loadScene = command.reversableCommand as LoadSceneSC;
            // loadScene is null for non-scene commands, and ShouldClear returns false for those.
            if ( ShouldClear ( loadScene ) )
            {
                Debug.Log ( "SceneLoader: " + loadScene.m_scene + " found in stack-reset list. Clearing back-button history." );
                ClearActionStack ();
            }

            // A page switch made by going back is not stacked again, nor one that no loader made.
            var loadPage = command.reversableCommand as LoadPageSC;
            // Because clearing runs first, a reset scene finds the stack empty, and ShouldStack
            // then accepts it, so it becomes the only entry.
            if ( ShouldStack ( loadScene ) && ( loadPage == null || !loadPage.m_isBackAction && loadPage.m_lastPage != null ) )
            {
                m_reversableCommands.Push ( command.reversableCommand );
            }
        }

        private bool ShouldClear ( LoadSceneSC command )
        {
            return command != null && command.m_isBackAction == false && SceneLoader.instance.IsSceneInResetScenes ( command.m_scene );
        }

        public bool ShouldStack ( LoadSceneSC command )
        {
            // An empty stack accepts any command, even one flagged as a back action or
            // do-not-stack.
            if ( m_reversableCommands.Count == 0 )
                return true;

            bool shouldStack = true;

            if ( command != null )
            {
                // Only scene commands are filtered. A duplicate is detected only against the top
                // entry and only if it is also a scene, e.g. top "Home" plus new "Home" is not
                // stacked.
                ISynapseReversalCommand top = m_reversableCommands.Peek ();
                LoadSceneSC sceneCommand = top as LoadSceneSC;

                // Only check scene command for this comparison
                if ( ( sceneCommand != null && sceneCommand.m_scene.Equals ( command.m_scene ) ) || command.m_doNotStack || command.m_isBackAction )
                {
                    shouldStack = false;
                }
            }

            return shouldStack;
        }

        public void PrintStack ()
        {
            string s = "Printing Stack: ";
            // Pops everything into b to read top to bottom, then pushes back from b to restore the
            // original order; non-scene entries serialize as null.
            Stack <ISynapseReversalCommand> b = new Stack<ISynapseReversalCommand> ();
            while ( m_reversableCommands.Count > 0 )
            {
                ISynapseReversalCommand com = m_reversableCommands.Pop ();
                s += JsonConvert.SerializeObject ( com as LoadSceneSC );
                s += "\n";
                b.Push ( com );
            }

            while ( b.Count > 0 )
            {
                m_reversableCommands.Push ( b.Pop () );
            }

            Debug.Log ( "Stack: " + s );
        }

        internal void ClearActionStack ()
        {
            m_reversableCommands.Clear ();
        }
    }
}
