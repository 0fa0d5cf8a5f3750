using Common.ImageProcessing.Primitives;
using Common.PresetsList.Models.PresetPreview.Cache;

namespace Sydalin4.Tests.Tools
{
    public class PresetPreviewCacheTests
    {
        private class Preview : ICommonImageInfo
        {
            public byte[] GetBytes() => Array.Empty<byte>();
            public void Dispose() { }
        }

        [Fact]
        public void A_full_cache_drops_its_oldest_preview_and_an_update_keeps_the_key_in_its_place()
        {
            // As the assistant's preset preview manager makes it, with room for 51 previews.
            var cache = new PresetPreviewCache(51);
            var previews = Enumerable.Range(0, 52).Select(_ => new Preview()).ToList();
            for (var i = 0; i < 51; i++)
            {
                cache.Add($"look{i}", previews[i]);
            }

            var update = new Preview();
            cache.Add("look1", update);
            cache.Add("look51", previews[51]);
            Assert.False(cache.TryGetValue("look0", out _));
            Assert.True(cache.TryGetValue("look1", out var updated));
            Assert.Same(update, updated);
            Assert.True(cache.TryGetValue("look51", out _));

            cache.Add("look52", new Preview());
            Assert.False(cache.TryGetValue("look1", out _));
            Assert.True(cache.TryGetValue("look2", out _));
        }
    }
}
