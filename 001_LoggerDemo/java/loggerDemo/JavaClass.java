package loggerDemo;

import org.apache.log4j.Category;

/**
 * The demo's Java half: the .NET side constructs it through its proxy and calls doIt, which logs
 * through log4j as DotNetClass does from .NET.
 */
public class JavaClass {
    private static Category cat = Category.getInstance(JavaClass.class.getName());

    public void doIt() {
        cat.debug("Logged from Java");
    }
}
