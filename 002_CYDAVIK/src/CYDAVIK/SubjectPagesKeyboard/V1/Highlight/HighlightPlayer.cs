using System.Collections;
using System.Collections.Generic;
using CYDAVIK.SubjectPagesKeyboard.V1.JSON;
using UnityEngine;

namespace CYDAVIK.SubjectPagesKeyboard.V1.Highlight
{
    public class HighlightPlayer : MonoBehaviour
    {
        private Queue<JsonNote> m_notes;
        public KeyboardManager m_keyboardManager;
        private Queue<JsonNote> m_currentHighlightedNotes;


        public void Initialize(JsonNote[] notes)
        {
            m_notes = new Queue<JsonNote>(notes);
            m_currentHighlightedNotes = new Queue<JsonNote>();
            m_keyboardManager.ClearAllNotes();
        }

        public void Clear()
        {
            m_keyboardManager.ClearAllNotes();
        }

        public void UpdateHighlights(float time)
        {
            if (m_notes == null)
            {
                return;
            }
            while (m_currentHighlightedNotes.Count >0 && m_currentHighlightedNotes.Peek().End < time)
            {
                m_keyboardManager.ClearHighlight(m_currentHighlightedNotes.Peek().Id);    
                m_currentHighlightedNotes.Dequeue();
            }
            while (m_notes.Count>0 && m_notes.Peek().Begin < time)
            {
               m_keyboardManager.HighlightKey(m_notes.Peek().Id);
               m_currentHighlightedNotes.Enqueue(m_notes.Dequeue());
            }
        }
    }
}
