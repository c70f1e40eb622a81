using UnityEngine;
using Xunit;

public class DialogTests : EngineTest {

	[Fact]
	public void QuestionDialogRunsThePressedButtonsCallbackAndCloses() {
		int ok = 0, cancel = 0;
		GameObject dialog = SimpleDialog.showDialog(SimpleDialog.DialogType.Question, "Quit?", () => ok++, () => cancel++);
		SimpleDialog d = dialog.GetComponent<SimpleDialog>();
		Assert.Equal("Quit?", d.message.text);
		d.cancelButton.OnClick();
		Engine.Step();
		Assert.Equal(0, ok);
		Assert.Equal(1, cancel);
		Assert.True(dialog == null);
	}
}
