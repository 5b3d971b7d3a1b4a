/*
 * Boots the game, runs the engine for half a second, and checks two things: the procedure module
 * has reached ProcedureGame, and the main UI form's Money text equals the saved money cut to a
 * whole number and formatted by Global.serializeNumber.
 */
using Core.Base;
using Core.Definition.Constant;
using Core.Procedure;
using GameMain.GameUtility;
using GameMain.Save;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void BootReachesProcedureGameWithTheMainUIShowingTheSavedMoney()
        {
            GameBoot.EnsureBooted();
            Engine.Run(0.5f);

            Assert.IsType<ProcedureGame>(MyGameEntry.Procedure.CurrentProcedure);
            var mainUI = MyGameEntry.UI.GetUIForm(Constant.UI.UIView_MainUI);
            Assert.NotNull(mainUI);
            var money = MyGameEntry.Save.GetSaveData<FrequentSaveData>().GetCurrency(MyEnum.EnumCurrency.Money);
            Assert.Equal(Global.serializeNumber((int)money, 0), mainUI.transform.Find("Money").GetComponent<Text>().text);
        }
    }
}
