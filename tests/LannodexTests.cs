/*
 * Checks that CQmdSubModel.reset zeroes id and empties name but leaves type, disposing the model
 * through using.
 */
using Lannodex;
using Xunit;

public class LannodexTests
{
    [Fact]
    public void ResetClearsIdAndNameAndKeepsType()
    {
        using (var model = new CQmdSubModel { id = 7, name = "Pipe", type = (subModelType)3 })
        {
            model.reset();

            Assert.Equal(0, model.id);
            Assert.Equal("", model.name);
            Assert.Equal((subModelType)3, model.type);
        }
    }
}
