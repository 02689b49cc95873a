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
            EngineLoop.Reset();
            Application.streamingAssetsPath = Path.Combine(Repo.Root, "resource");
            Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
            GameObject root = new GameObject("root");
            root.AddComponent<Logger>();
            root.AddComponent<GD.ResouceSystem.ResourceCenter>();

            new Client().InitClientFiles();
            UserMgr users = Singleton<UserMgr>.instance;
            Assert.Null(users.GetUnLockRole(2));
            users.AddRole(2);
            users.SaveUserData();

            users.CreateUser("again");
            Assert.NotNull(users.GetUnLockRole(2));
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, users.DATAFILENAME)));
            EngineLoop.Reset();
            Directory.Delete(Application.persistentDataPath, true);
        }
    }
}
