using UnityEngine;

namespace IXBEROEngine
{
    public class GridTile : MonoBehaviour
    {
        private CIGEnums.Status _currentStatus;

        public CIGEnums.Status CurrentStatus
        {
            get
            {
                return _currentStatus;
            }
            set
            {
                CIGEnums.Status oldStatus = _currentStatus;
                _currentStatus = value;
                gameObject.SendMessage("OnGridTileStatusChanged", oldStatus);
            }
        }
    }
}
