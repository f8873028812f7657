using System.IO;
using Ixberex;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensTheMainScreenWithTheGuestBalanceItsClaimOpensWithdrawAndCubeModeShowsItsHud()
        {
            TestWorld.Reset();
            TestWorld.Server();
            var screen = new StringWriter();
            Host.Program.Run(new StringReader("wait 3\nscreen\nclick MainGamePanel/m_ClaimBtn\nscreen\nclick CreditAdWithdrawPanel/m_BtnBack\n" +
                "click MainGamePanel/m_CubeModeBtn\nscreen\nquit\n"), screen);

            // Text before the first cube mode header lands in shots[0] and the text after it in
            // shots[1].
            string[] shots = screen.ToString().Split("[CubeModeGamePanel]");
            // The claim beside the balance opens the withdraw screen.
            Assert.Contains("[CreditAdWithdrawPanel]", shots[0]);
            // A guest id and a zero point balance must already be stored once the scripted session
            // ends.
            Assert.NotEmpty(CreditLocalData.data.userId);
            Assert.Equal("0", CreditLocalData.data.strPt);
            Assert.Contains("[MainGamePanel]", shots[0]);
            Assert.Contains("MainGamePanel/m_BonusValueText: \"0元\"", shots[0]);
            Assert.Contains("CubeModeGamePanel/m_LevelText: \"lv:1\"", shots[1]);
            Assert.Contains("CubeModeGamePanel/m_MoneyText: \"0元\"", shots[1]);
            Assert.DoesNotContain("[MainGamePanel]", shots[1]);
        }
    }
}
