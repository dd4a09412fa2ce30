/*
 * Wraps the group and group-invite web endpoints as static async calls. Each method packs its
 * arguments into a string-to-string dictionary of fields and sends it through the shared
 * BaseClient.Instance.postAuthed call to a fixed relative path. Where a result is returned, it
 * reads one key from the response and hands it to a Group or GroupInvite factory to build model
 * objects. The methods keep no state of their own and catch nothing, so a failed request or a
 * missing response key reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SharedCodeBase.Model;


namespace SharedCodeBase.Web
{
    public class GroupClient: BaseClient
    {
        /// <summary>
        /// Sends an empty field set, then turns the response's "groups" entry into a list of Group
        /// objects.
        /// </summary>
        public static async Task<List<Group>> myGroups() {
            var resp = await BaseClient.Instance.postAuthed(@"ws/group/list", new Dictionary<string, string>());
            var groups = Group.createListFromInfo (resp ["groups"]);
            return groups;
        }

        /// <summary>
        /// The caller's playerId goes out under the field name player_id, and the "groups" entry is
        /// built the same way as in myGroups.
        /// </summary>
        public static async Task<List<Group>> commonGroups(string playerId) {
            var param = new Dictionary<string, string> { {"player_id", playerId} };
           
            var resp = await BaseClient.Instance.postAuthed(@"ws/group/common", param);
            var groups = Group.createListFromInfo (resp ["groups"]);
            return groups;
        }

        public static async Task<Group> createGroup(string name, bool privateGroup) {
            // The flag travels as the string "1" or "0" because every field value is a string, so
            // privateGroup true sends private=1.
            var param = new Dictionary<string, string> { 
                { "name", name }, 
                { "private", privateGroup ? "1" : "0" }
            };

            var resp = await BaseClient.Instance.postAuthed (@"ws/group/create", param);
            var group = Group.createFromInfo (resp ["group"]);
            return group;
        }

        /// <summary>
        /// Uses the same fields as createGroup plus group_id, and sends both name and private on
        /// every call.
        /// </summary>
        public static async Task<Group> edit(string groupId, string name, bool privateGroup) {
            var param = new Dictionary<string, string> { 
                {"group_id", groupId},
                { "name", name },               
                { "private", privateGroup ? "1" : "0" }
            };

            var resp = await BaseClient.Instance.postAuthed (@"ws/group/edit", param);
            var group = Group.createFromInfo (resp ["group"]);
            return group;
        }

        public static async Task<Group> joinGroup(string groupId) {
            var param = new Dictionary<string, string> {
              { "group_id", groupId }
            };

            var resp = await BaseClient.Instance.postAuthed (@"ws/group/join", param);
            var group = Group.createFromInfo (resp ["group"]);
            return group;
        }   

        /// <summary>
        /// The request is awaited only so that failures reach the caller; the response is
        /// discarded.
        /// </summary>
        public static async Task leaveGroup(string groupId) {
            var param = new Dictionary<string, string> {
                { "group_id", groupId }
            };

            await BaseClient.Instance.postAuthed (@"ws/group/leave", param);
        }

        /// <summary>
        /// The player_id argument is sent under the field name member_id.
        /// </summary>
        public static async Task kickFromGroup(string groupId, string player_id) {
            var param = new Dictionary<string, string> {
                { "group_id", groupId },
                { "member_id", player_id }
            };

            await BaseClient.Instance.postAuthed (@"ws/group/kick_user", param);
        }


        /// <summary>
        /// Fetches a single group by id and builds it from the response's "group" entry, as
        /// createGroup, edit and joinGroup do.
        /// </summary>
        public static async Task<Group> showGroup(string groupId) {
            var param = new Dictionary<string, string> {
                { "group_id", groupId }
            };

            var resp = await BaseClient.Instance.postAuthed (@"ws/group/show", param);
            var group = Group.createFromInfo (resp ["group"]);
            return group;
        }

        public static async Task<List<Group>> findGroups(string searchText) {
            var param = new Dictionary<string, string> {
                { "search_text", searchText }
            };

            var resp = await BaseClient.Instance.postAuthed (@"ws/group/find", param);
            var groups = Group.createListFromInfo (resp ["groups"]);
            return groups;

        }

        // INVITE -------------------------------------------------

        public static async Task<GroupInvite> sendInvite(string groupId, string userId) {
            // The userId argument goes out as invitee_id, and the response's "invite" entry
            // becomes the returned GroupInvite.
            var param = new Dictionary<string, string> {
                {"group_id", groupId},
                {"invitee_id", userId}
            };

            var resp = await BaseClient.Instance.postAuthed (@"ws/group_invite/send", param);
            var invite = GroupInvite.createFromInfo (resp ["invite"]);
            return invite;
        }

        public static async Task<List<GroupInvite>> getInvites() {
            // Passes null as the field set, where myGroups passes an empty dictionary.
            var resp = await BaseClient.Instance.postAuthed (@"ws/group_invite/list", null);
            var invites = GroupInvite.createListFromInfo (resp ["invites"]);
            return invites;
        }

        /// <summary>
        /// Returns nothing, so a caller that needs the group it joined must fetch it separately,
        /// for example with myGroups or showGroup.
        /// </summary>
        public static async Task acceptInvite(string inviteId) {
            var param = new Dictionary<string, string> {
                {"invite_id", inviteId}
            };

            await BaseClient.Instance.postAuthed (@"ws/group_invite/accept", param);
        }

        public static async Task rejectInvite(string inviteId) {
            var param = new Dictionary<string, string> {
                {"invite_id", inviteId}
            };

            await BaseClient.Instance.postAuthed (@"ws/group_invite/reject", param);
        }

    }
}
