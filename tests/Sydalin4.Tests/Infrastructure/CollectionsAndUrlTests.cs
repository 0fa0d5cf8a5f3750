/*
 * Checks that LimitedUniqueList keeps at most its capacity, moves a repeated item to the front,
 * and drops items from the end.
 */
using Common.Infrastructure.Common.Collections;

namespace Sydalin4.Tests.Infrastructure
{
    public class CollectionsAndUrlTests
    {
        [Fact]
        public void The_limited_list_moves_a_repeated_item_to_the_front_and_drops_the_oldest_past_its_capacity()
        {
            var recent = new LimitedUniqueList<string>(3);
            foreach (var id in new[] { "a", "b", "c" })
            {
                // Inserting each at index 0 leaves c, b, a.
                recent.Insert(0, id);
            }

            // "a" moves from the end to the front: a, c, b.
            recent.Insert(0, "a");
            Assert.Equal(new[] { "a", "c", "b" }, recent);

            // A fourth item exceeds the capacity of 3, so the last one, "b", is dropped.
            recent.Insert(0, "d");
            Assert.Equal(new[] { "d", "a", "c" }, recent);
        }
    }
}
