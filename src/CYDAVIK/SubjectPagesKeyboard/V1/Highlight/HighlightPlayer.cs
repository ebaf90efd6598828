/*
 * Highlights keyboard keys from a list of notes as playback time advances. Initialize queues the
 * notes and clears the keyboard; each UpdateHighlights call unhighlights active notes that have
 * ended and highlights pending notes that have begun. Notes must be sorted by Begin, because only
 * the head of the queue is checked.
 */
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
            // Until Initialize runs there are no notes, so updates do nothing.
            if (m_notes == null)
            {
                return;
            }
            // The count is taken first so that notes put back on the queue aren't visited again in
            // the same pass.
            int highlightedCount = m_currentHighlightedNotes.Count;
            for (int i = 0; i < highlightedCount; i++)
            {
                JsonNote note = m_currentHighlightedNotes.Dequeue();
                if (note.End < time)
                {
                    m_keyboardManager.ClearHighlight(note.Id);
                }
                else
                {
                    m_currentHighlightedNotes.Enqueue(note);
                }
            }
            // At time 2.0, notes beginning at 1.5 and 1.9 are highlighted, while one beginning at
            // 2.5 stays queued.
            while (m_notes.Count>0 && m_notes.Peek().Begin < time)
            {
               m_keyboardManager.HighlightKey(m_notes.Peek().Id);
               m_currentHighlightedNotes.Enqueue(m_notes.Dequeue());
            }
        }
    }
}
