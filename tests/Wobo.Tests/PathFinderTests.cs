/*
 * Builds a five-tile floor of StaticPathFinderObject pieces and initializes the NewPathFinder
 * singleton over it. The tests check the walk steps FindPath returns, including how a registered
 * DynamicPathFinderObject door blocks the route while it is active.
 */
using UnityEngine;
using Xunit;

namespace WoboTests
{
    public class PathFinderTests : Scene
    {
        private readonly NewPathFinder finder;

        // A floor of five tiles, the middle one a slope from 0 up to 1 meeting its neighbours.
        public PathFinderTests()
        {
            for (int x = 0; x < 5; x++)
            {
                // Tiles 0 and 1 are flat at 0, tile 2 rises from 0 to 1, and tiles 3 and 4 are
                // flat at 1; every tile's bottom offset is -1.
                float left = x < 2 ? 0 : x == 2 ? 0 : 1, right = x < 2 ? 0 : 1;
                Make<StaticPathFinderObject>("Floor" + x, o =>
                {
                    o.transform.position = new Vector3(x, 0, 0);
                    o.LeftBottomOffset = o.RightBottomOffset = -1;
                    o.LeftTopOffset = left;
                    o.RightTopOffset = right;
                });
            }
            finder = NewPathFinder.Instance;
            finder.Initialize();
        }

        private static string Steps(PathResult result)
        {
            // Formats each step as its type, source and destination, so a whole path compares as
            // one string.
            return string.Join(" ", result.Steps.ConvertAll(s => s.StepType + s.Source.ToString() + "->" + s.Destination));
        }

        [Fact]
        public void APathAcrossTheFloorCombinesTheStepsOfOneSlope()
        {
            var result = finder.FindPath(new Vector3(0, 0, 0), new Vector3(4, 1, 0), PathStepType.Walk);
            Assert.True(result.Found);
            // A single step from (1, 0, 0) to (3, 1, 0) spans tile 1 and the slope.
            Assert.Equal("Walk(0.00, 0.00, 0.00)->(1.00, 0.00, 0.00) Walk(1.00, 0.00, 0.00)->(3.00, 1.00, 0.00) Walk(3.00, 1.00, 0.00)->(4.00, 1.00, 0.00)", Steps(result));
        }

        [Fact]
        public void AClosedDoorBlocksTheWayAndOpeningItFreesIt()
        {
            var door = Make<DynamicPathFinderObject>("Door", d =>
            {
                // Set on tile 3 with top offsets of 2, the door's top reaches y 3 across the way.
                d.transform.position = new Vector3(3, 1, 0);
                d.LeftTopOffset = d.RightTopOffset = 2;
            });
            finder.RegisterDynamicObject(door);
            var closed = finder.FindPath(new Vector3(0, 0, 0), new Vector3(4, 1, 0), PathStepType.Walk);
            Assert.False(closed.Found);
            // The partial path ends at x 2.5, the edge of the door's column.
            Assert.Equal(2.5f, closed.Steps[closed.Steps.Count - 1].Destination.x);

            // Each change of IsActive is followed by a frame before the next search.
            door.IsActive = false;
            Host.Step();
            Assert.True(finder.FindPath(new Vector3(0, 0, 0), new Vector3(4, 1, 0), PathStepType.Walk).Found);
            door.IsActive = true;
            Host.Step();
            Assert.False(finder.FindPath(new Vector3(0, 0, 0), new Vector3(4, 1, 0), PathStepType.Walk).Found);
        }

        [Fact]
        public void TargetsOutsideTheGridOrInTheAirAreNotFound()
        {
            // x 9 lies beyond the last tile and y 5 is far above the floor; neither search returns
            // any steps.
            var outside = finder.FindPath(Vector3.zero, new Vector3(9, 1, 0), PathStepType.Walk);
            var air = finder.FindPath(Vector3.zero, new Vector3(1, 5, 0), PathStepType.Walk);
            Assert.False(outside.Found || air.Found);
            Assert.Empty(outside.Steps);
            Assert.Empty(air.Steps);
        }

        [Fact]
        public void AWalkWithinOneColumnIsOneStep()
        {
            // Both points lie in tile 0's column, so the result is a single walk step between
            // them.
            var result = finder.FindPath(new Vector3(-.2f, 0, 0), new Vector3(.3f, 0, 0), PathStepType.Walk);
            Assert.True(result.Found);
            Assert.Equal("Walk(-0.20, 0.00, 0.00)->(0.30, 0.00, 0.00)", Steps(result));
        }
    }
}
