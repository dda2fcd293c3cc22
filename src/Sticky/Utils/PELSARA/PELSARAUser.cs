/*
 * A serializable player record with id, name and picture, which ToUser turns into a User for the
 * rest of the app.
 */
using UnityEngine;
using Sticky.Utils.Users;
using Sticky.Utils.Facebook;

namespace Sticky.Utils.PELSARA
{

    [System.Serializable]
    public class PELSARAUser
    {
        [SerializeField]
        private string id;
        [SerializeField]
        private string name;
        [SerializeField]
        private string picture;

        public string ID => id;
        public string Name => name;
        public string Picture => picture;

        public User ToUser(bool isYou)
        {
            // Only name, picture, id and isYou are carried over; the other string fields are empty
            // and the last flag is false.
            return new User(name, string.Empty, string.Empty, picture, id, string.Empty, isYou, false);
        }

    }

}
