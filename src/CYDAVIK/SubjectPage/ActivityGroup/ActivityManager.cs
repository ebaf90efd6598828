using System.Collections.Generic;
using CYDAVIK.Classroom.V1;

namespace CYDAVIK.SubjectPage.ActivityGroup
{
    /// <summary>
    /// Holds the activity groups loaded for the subject page being shown and the address that their
    /// icon paths are relative to.
    /// </summary>
    public class ActivityManager
    {
        private static ActivityManager s_instance;

        public static ActivityManager Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new ActivityManager();
                }
                return s_instance;
            }
        }

        public string IconURLPath { get; set; }

        public List<ActivityGroupInfoPayload> ActivityGroupPayloads { get; private set; }

        private ActivityManager()
        {
            ActivityGroupPayloads = new List<ActivityGroupInfoPayload>();
        }

        /// <summary>
        /// Forgets the groups of the previous subject page.
        /// </summary>
        public void Initalize()
        {
            ActivityGroupPayloads.Clear();
        }
    }
}
