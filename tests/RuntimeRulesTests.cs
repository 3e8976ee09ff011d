using System;
using BookService;
using com.renrador.obrabex;
using com.renrador.solmeno;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Rules the calls rest on: argument conversion, the .NET object registry and the address of
    /// the Java side.
    /// </summary>
    public class RuntimeRulesTests
    {
        [Fact]
        public void ArgumentsFromJavaAreNarrowedToTheDotNetSignature()
        {
            // Java has no unsigned types or chars of its own: they arrive widened.
            Assert.Equal((uint)4294967295, ArgConverter.convertOneArg(4294967295L, typeof(uint)));
            Assert.Equal((byte)255, ArgConverter.convertOneArg((short)-1, typeof(byte)));
            Assert.Equal('A', ArgConverter.convertOneArg((ushort)65, typeof(char)));
            Assert.Equal(42, ArgConverter.convertOneArg(42, typeof(int)));
            Assert.Null(ArgConverter.convertOneArg(null, typeof(int)));
        }

        [Fact]
        public void ArgumentsToJavaAreWidened()
        {
            Assert.Equal((short)200, ArgConverter.mapToJavaPrimitive((byte)200));
            Assert.Equal(4000000000L, ArgConverter.mapToJavaPrimitive(4000000000u));
        }

        [Fact]
        public void RegistryGivesOneIdPerObjectAndFindsItAgain()
        {
            ObjectRegistry registry = ObjectRegistry.instance;
            Author author = new Author("Don", "DeLillo");
            BELTATRADotNetObjID id = (BELTATRADotNetObjID)registry.register(author);
            Assert.Equal("BookService.Author", id.actualClassName);
            Assert.Same(id, registry.register(author));
            Assert.Same(author, registry.lookup(id.dotNetObjID));
            // An equal but distinct object gets its own id.
            Assert.NotSame(id, registry.register(new Author("Don", "DeLillo")));
            // Strings go to Java as they are.
            Assert.Equal("text", registry.register("text"));
        }

        [Fact]
        public void AJavaSideUrlWithoutAPortTakesTheSchemesDefault()
        {
            GeneralizedURI http = new GeneralizedURI("http://javahost/JavaEntry");
            Assert.Equal(new object[] { "javahost", 80, "/JavaEntry" }, new object[] { http.Host, http.Port, http.Path });
            Assert.Equal("localhost", new GeneralizedURI("sharedmem:///BELTATRADispatcher").Host);
        }

        public class Configurer : MarshalByRefObject
        {
            public string JavaSideUrl()
            {
                BELTATRARemotingConfiguration.specifyRemotingConfiguration(JavaScheme.http, "javahost", 8088, true);
                BELTATRARemotingConfiguration.specifyRemotingConfiguration(JavaScheme.binary, 0);
                BELTATRARemotingConfiguration.Configure();
                return System.Runtime.Remoting.RemotingConfiguration.GetRegisteredWellKnownClientTypes()[0].ObjectUrl;
            }
        }

        [Fact]
        public void TheJavaSideKeepsItsSslWhenTheLocalSideIsSpecifiedWithout()
        {
            // Configuration is once per AppDomain, so it is done in a domain of its own.
            AppDomain domain = AppDomain.CreateDomain("configured", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                Configurer configurer = (Configurer)domain.CreateInstanceAndUnwrap(typeof(Configurer).Assembly.FullName, typeof(Configurer).FullName);
                Assert.Equal("https://javahost:8088/BELTATRADispatcher", configurer.JavaSideUrl());
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
