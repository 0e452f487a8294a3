/*
 * Pairs a display name with a parsed URI for a camera.
 */
using System;

namespace Cyladex.SmartLogic {
    public class Camera {
        private System.Uri m_URL;
        private string m_cameraname;

        public string CameraName {
            get {
                return m_cameraname;
            }
        }

        public System.Uri Url {
            get {
                return m_URL;
            }
        }

        /// <summary>
        /// The name always ends up as the passed name. If url fails to parse, Url stays null.
        /// </summary>
        public Camera(string url, string name) {
            m_cameraname = "AXIS T8312";
            try {
                m_cameraname = name;
                m_URL = new System.Uri(url);
            } catch (System.UriFormatException) {
            }
        }
    }
}
