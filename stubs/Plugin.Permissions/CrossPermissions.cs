// Stand-in for Plugin.Permissions' CrossPermissions: the phone's permission prompts. A request
// shows the prompt and takes the user's answer; the status is remembered for later checks.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using StandIn;

namespace Plugin.Permissions
{
    public class CrossPermissions
    {
        private readonly Dictionary<Permission, PermissionStatus> _statuses = new Dictionary<Permission, PermissionStatus>();

        public static CrossPermissions Current { get; } = new CrossPermissions();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (_statuses)
                return Task.FromResult(_statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Unknown);
        }

        /// <summary>Each permission is granted unless the user answers "no" or "deny".</summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
            {
                PhoneScreen.Show("permission", $"Allow access to {permission}? [Allow / Deny]");
                var answer = PhoneScreen.NextAnswer();
                var refused = answer != null && (answer.Equals("no", StringComparison.OrdinalIgnoreCase) || answer.Equals("deny", StringComparison.OrdinalIgnoreCase));
                results[permission] = refused ? PermissionStatus.Denied : PermissionStatus.Granted;
                lock (_statuses) _statuses[permission] = results[permission];
            }
            return Task.FromResult(results);
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Granted
    }
}
