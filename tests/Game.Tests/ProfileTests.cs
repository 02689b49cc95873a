/*
 * Unlocks role 2 through UserMgr in this process and saves it. Creating the user again must find
 * the role, and the profile file must exist in the data folder.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The profile (user_data.tbl in persistentDataPath) through UserMgr.</summary>
    public class ProfileTests
    {
        [Fact]
        public void AnUnlockedRoleIsSavedAndLoadedBack()
        {
            InProcess.LoadClientFiles(Directory.CreateTempSubdirectory().FullName);
            UserMgr users = Singleton<UserMgr>.instance;
            // The fresh temporary profile starts without role 2, so finding it later can only come
            // from AddRole and the save.
            Assert.Null(users.GetUnLockRole(2));
            users.AddRole(2);
            users.SaveUserData();

            users.CreateUser("again");
            Assert.NotNull(users.GetUnLockRole(2));
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, users.DATAFILENAME)));
            // Resetting the engine and deleting the folder leave no state behind for later tests
            // in this process.
            EngineLoop.Reset();
            Directory.Delete(Application.persistentDataPath, true);
        }
    }
}
