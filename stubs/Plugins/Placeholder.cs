// placeholder until the plug-in stand-ins land
