using Common.Infrastructure.Enums;

namespace Sydalin4.Tests.Core
{
    public class RenderFlagsTests
    {
        /// <summary>
        /// The editor's processings and render flags, read the way the render manager reads a
        /// result: by the processing type it switches on and by the flags it tests. (The render path
        /// itself, from the processing manager on, needs the WPF-typed processing settings.)
        /// </summary>
        [Fact]
        public void The_editor_s_renders_are_read_as_the_kind_and_with_the_flags_they_were_asked_with()
        {
            Assert.Equal(ProcessingTypeEnum.FitToScreen, ProcessingTypeEnum.LowRtPreview);
            Assert.Equal(ProcessingTypeEnum.Zoom, ProcessingTypeEnum.ZoomSettings);
            Assert.Equal(ProcessingTypeEnum.LowQuality, ProcessingTypeEnum.LowSettings);
            Assert.Equal(ProcessingTypeEnum.CloneStamp, ProcessingTypeEnum.CloneAndStamp);

            foreach (var asked in new[] { ProcessingRenderEnum.RenderOriginal, ProcessingRenderEnum.RenderOriginalWithWaitRender })
            {
                var flags = asked | ProcessingRenderEnum.RenderHistogram;
                Assert.False(flags.HasFlag(ProcessingRenderEnum.Cancel));
                Assert.True(flags.HasFlag(ProcessingRenderEnum.Original));
                Assert.True(flags.HasFlag(ProcessingRenderEnum.Histogram));
                Assert.False(flags.HasFlag(ProcessingRenderEnum.Zoom));
            }
            Assert.False(ProcessingRenderEnum.None.HasFlag(ProcessingRenderEnum.NoRender));
        }
    }
}
