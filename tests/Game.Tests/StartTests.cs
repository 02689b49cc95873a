/*
 * Starts a host without skipping the guide and checks, from the printed UI tree, that the Driver
 * shows its loading text before the first stage opens its windows without any exception.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>The start as the host runs it: Driver, then "main", ClientRoot and the first stage.</summary>
    public class StartTests
    {
        [Fact]
        public void StartupShowsTheDriverThenTheFirstStageWindows()
        {
            using (HostProcess host = new HostProcess())
            {
                // The Driver is shown before any wait, while it is still loading; after five
                // seconds the whole UI Root is printed.
                string output = host.Run("show Driver", "wait 5", "show UI Root");
                Assert.Contains("txtLoading  \"Checking resources....\"", output);
                Assert.Contains("enter stage : startup_stage", output);
                Assert.Contains("challenge_mode_select_window(Clone) (inactive)", output);
                Assert.Contains("tips_window(Clone) (inactive)", output);
                Assert.Contains("Label  \"Start Game\"", output);
                Assert.DoesNotContain("Exception", output);
            }
        }
    }
}
