/*
 * Checks the extension methods that filter rights by licence and by dependency and find a right by
 * its type, and how rights compare. WriteRight is declared as Right<TestModule, ReadRight>, and
 * the dependency filter keeps it only while ReadRight is in the same list.
 */
using System;
using System.Linq;
using WebCore.Data.Model.Modules;
using WebCore.Data.Model.Rights;
using Xunit;

namespace Jaltelix.Tests
{
    public class RightsTests
    {
        private static readonly IRight[] ReadAndWrite = { new ReadRight(), new WriteRight() };

        [Fact]
        public void RightsAreFilteredOnLicenceAndOnTheirDependencies()
        {
            Assert.Equal(new[] { "Read" }, ReadAndWrite.FilterOnLicensedRights(new IRight[] { new ReadRight() }).Select(x => x.Name));
            Assert.Equal(new[] { "Read", "Write" }, ReadAndWrite.FilterOnDependentRights().Select(x => x.Name));
            // Without ReadRight beside it, WriteRight is dropped.
            Assert.Empty(new IRight[] { new WriteRight() }.FilterOnDependentRights());
            Assert.True(ReadAndWrite.ContainsRightType(typeof(ReadRight)));
            Assert.False(new IRight[] { new WriteRight() }.ContainsRightType(typeof(ReadRight)));
        }

        [Fact]
        public void RightsAreEqualByTypeName()
        {
            Assert.True(new ReadRight() == new ReadRight());
            // Elsewhere.ReadRight is another type with the same type name and a different Name,
            // yet it counts as equal and hashes the same, so equality goes by type name and not by
            // Name or the enclosing type.
            Assert.True(new ReadRight().Equals(new Elsewhere.ReadRight()));
            Assert.False(new ReadRight().Equals(new WriteRight()));
            Assert.Equal(new ReadRight().GetHashCode(), new Elsewhere.ReadRight().GetHashCode());
        }

        private sealed class TestModule : AbstractModule
        {
            public override Guid ModuleId => new Guid("f1e2d3c4-b5a6-4789-8abc-def012345678");
            public override string Name => "Test module";
        }

        private sealed class ReadRight : Right<TestModule>
        {
            public override string Name => "Read";
        }

        private sealed class WriteRight : Right<TestModule, ReadRight>
        {
            public override string Name => "Write";
        }

        /// <summary>
        /// Nests a second ReadRight so that two distinct types share the type name ReadRight.
        /// </summary>
        private static class Elsewhere
        {
            public sealed class ReadRight : Right<TestModule>
            {
                public override string Name => "Read elsewhere";
            }
        }
    }
}
