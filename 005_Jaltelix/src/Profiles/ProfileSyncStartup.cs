/*
 * Startup step that merges the profiles supplied by every IProfileSetup into the profile
 * repository. It reads the stored profiles and inserts each setup profile whose UniqueProfileId is
 * not stored yet. When configuration sets AlwaysOverrideDatabaseProfiles, it copies Enabled, Name,
 * PluginId and Setting from the matching setup profile onto each stored one. It then writes every
 * stored profile back and reports success to the kernel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltelix.Configuration;
using Jaltelix.Model;
using Jaltelix.Repository;
using WebCore.Kernel;
using WebCore.Logging;

namespace Jaltelix.Profiles
{
    public class ProfileSyncStartup : IKernelEventAsync
    {
        private readonly IRepository<Profile> profileRepository;
        private readonly IEnumerable<IProfileSetup> profileSetups;
        private readonly ILoggingService loggingService;
        private readonly IJaltelixConfiguration jaltelixConfiguration;

        public ProfileSyncStartup(IEnumerable<IProfileSetup> profileSetups, IRepository<Profile> profileRepository, ILoggingService loggingService, IJaltelixConfiguration jaltelixConfiguration)
        {
            this.profileSetups = profileSetups;
            this.profileRepository = profileRepository;
            this.loggingService = loggingService;
            this.jaltelixConfiguration = jaltelixConfiguration;
        }

        public Task<KernelEventCompletedArguments> ExecuteAsync()
        {
            List<Profile> currentProfiles;
            try
            {
                currentProfiles = profileRepository.Select().ToList();
            }
            catch (System.Exception e)
            {
                // If the stored profiles cannot be read, the repository is emptied and treated as
                // empty, so every setup profile is then inserted as new.
                currentProfiles = new List<Profile>();
                this.loggingService.Warn("Error while getting profiles from Repository. Maybe they physically changed?", e);
                this.profileRepository.Clear();
            }

            // Profiles are matched by UniqueProfileId only. Two setup profiles that share an
            // absent UniqueProfileId are both inserted, and stored profiles with no setup
            // counterpart are kept as they are.
            var setupProfiles = profileSetups.SelectMany(x => x.GetProfiles()).ToList();

            // Add any missing profiles
            this.profileRepository.Insert(setupProfiles.Where(x => !currentProfiles.Select(p => p.UniqueProfileId).Contains(x.UniqueProfileId)).ToArray());

            // Override existing profiles if required
            foreach (var existingProfile in currentProfiles)
            {
                var profileToSetup = setupProfiles.FirstOrDefault(x => x.UniqueProfileId == existingProfile.UniqueProfileId);

                // Without the override flag, a stored profile keeps its own values even when a
                // setup profile with the same UniqueProfileId exists.
                if (profileToSetup != null && this.jaltelixConfiguration.Database.AlwaysOverrideDatabaseProfiles)
                {
                    existingProfile.Enabled = profileToSetup.Enabled;
                    existingProfile.Name = profileToSetup.Name;
                    existingProfile.PluginId = profileToSetup.PluginId;
                    existingProfile.Setting = profileToSetup.Setting;
                }

            }
            // Every stored profile is written back, whether or not it changed; newly inserted
            // profiles are not part of this list.
            this.profileRepository.Update(currentProfiles.ToArray());

            return Task.FromResult(new KernelEventCompletedArguments { AllowContinue = true, Issues = new List<KernelEventIssue>(), KernelEventSucceeded = true });
        }

        /// <summary>
        /// A logical grouping of the event by function
        /// </summary>
        public string EventGroup => "Startup";

        /// <summary>
        /// The event name
        /// </summary>
        public string EventType => "ProfileSyncStartup";

        /// <summary>
        /// A numeric priority value, lower numbers result in higher priority
        /// </summary>
        public int Priority => 99;

        /// <summary>
        /// A friendly display name for the event
        /// </summary>
        public string DisplayName => "Profile Insert startup";
    }
}
