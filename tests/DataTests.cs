/*
 * Tests for the data, resource and repository pieces. The first builds a TestService container and
 * checks that sources, destinations, mappers and a data plugin's providers come from it. The
 * others check file-backed DataSourceStream collections, embedded resource lookup, and the
 * in-memory repository's id numbering and errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Jaltelix.Common.Model;
using Jaltelix.DataSource;
using Jaltelix.Extensions;
using Jaltelix.Model;
using Jaltelix.Plugins;
using Jaltelix.Repository;
using Jaltelix.Resources;
using Xunit;

namespace Jaltelix.Tests
{
    public class DataTests
    {
        [Fact]
        public void DataSourcesMappersAndDataPluginProvidersComeFromTheContainer()
        {
            using var service = new TestService();
            var context = service.Resolve<IDataSourceDestinationContext>();
            var job = service.Resolve<TestDataJob>();
            var plugin = service.Resolve<IPluginContext>().GetPlugin<TestDataPlugin>(TestDataPlugin.Id);

            // The factory resolves the type it is given. SplitMapper splits its string on commas,
            // so "a,b" maps to two strings and its destination type is string.
            var mapper = service.Resolve<IDataMapperFactory>().GetMapper(typeof(SplitMapper));

            Assert.Contains(context.DataSources, x => x is DummyDataSource);
            Assert.Contains(context.DataDestinations, x => x is DummyDataDestination);
            Assert.Equal(new object[] { "a", "b" }, mapper.Map((object)"a,b"));
            Assert.Equal(typeof(string), mapper.GetDestinationType());
            Assert.IsType<SplitMapper>(job.Mapper(TestService.Entry("Map"), typeof(SplitMapper).FullName));
            // The job finds mappers by their full type name; a name that matches no mapper throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => job.Mapper(TestService.Entry("Map"), "No.Such.Mapper"));
            Assert.IsType<DummyDataSource>(plugin.InputProvider);
            Assert.IsType<DummyDataDestination>(plugin.OutputProvider);
        }

        [Fact]
        public void DataSourceStreamFilesReadBackAsCollectionsAndAreDeletedOnDispose()
        {
            var path = Path.GetTempFileName();
            using (var file = File.Create(path))
            {
                var formatter = new BinaryFormatter();
                // The column names come first, then one object array per record, each written as
                // its own BinaryFormatter graph.
                formatter.Serialize(file, new[] { "Id", "Name" });
                formatter.Serialize(file, new object[] { 1, "one" });
                formatter.Serialize(file, new object[] { 2, "two" });
            }

            var stream = new DataSourceStream("Numbers", path);
            var collection = new[] { stream }.GetCollections().Single();
            collection.ExecuteCollection();
            // The records are already in the collection when Dispose deletes the file, so the
            // assertions below still see them.
            stream.Dispose();

            Assert.False(File.Exists(path));
            Assert.Equal("Numbers", collection.Name);
            Assert.Equal(new[] { "Id", "Name" }, collection.Columns.Select(x => x.Name));
            // GetColumnIndex("Name") is 1, so each record yields its second value: "one", then
            // "two".
            Assert.Equal(new object[] { "one", "two" }, collection.Records.Select(x => x.Values[collection.GetColumnIndex("Name")]));
            Assert.Throws<KeyNotFoundException>(() => collection.GetColumnIndex("Missing"));
            Assert.Throws<ArgumentNullException>(() => ((Collection)null).ExecuteCollection());
        }

        [Fact]
        public void EmbeddedResourcesAreFoundByKeyUnderTheAssemblyName()
        {
            var provider = new ResourceProvider();
            var assembly = typeof(DataTests).Assembly;

            using (var stream = provider.GetResourceStream(assembly, "Resources.hello.txt"))
            {
                // The 14 bytes match the 14 characters of "Hello resource" at one byte each.
                Assert.Equal(14, stream.Length);
            }

            Assert.Equal("Hello resource", provider.GetResource(assembly, "Resources.hello.txt"));
            // A missing key makes GetResource throw, but makes GetResourceStream return null.
            Assert.Throws<KeyNotFoundException>(() => provider.GetResource(assembly, "missing.txt"));
            Assert.Null(provider.GetResourceStream(assembly, "missing.txt"));
        }

        [Fact]
        public void RepositoryInsertsWithNewIdsUpdatesDeletesAndClears()
        {
            var repository = new InMemoryRepository<Profile>();
            // Clearing first resets the numbering, so the ids asserted below start at "1".
            repository.Clear();
            var first = new Profile { Id = "kept?", Name = "First" };
            var second = new Profile { Name = "Second" };

            repository.Insert(first, second);
            repository.Update(new Profile { Id = first.Id, Name = "Changed" });

            // Insert assigns ids in argument order and replaces the "kept?" id that first carried.
            Assert.Equal(new[] { "1", "2" }, new[] { first.Id, second.Id });
            Assert.Equal("Changed", repository.Select("1").Name);
            repository.Delete("1");
            repository.Delete(second);
            Assert.Empty(repository.Select());
            // Updating or deleting an id that is no longer stored throws KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => repository.Update(new Profile { Id = "1" }));
            Assert.Throws<KeyNotFoundException>(() => repository.Delete("1"));
            repository.Insert(first);
            repository.Clear();
            Assert.Empty(repository.Select());
            repository.Insert(second);
            // After Clear the next insert gets "1" again, replacing second's earlier id "2".
            Assert.Equal("1", second.Id);
            repository.Clear();
        }
    }
}
