/*
 * Play-mode tests for the Android and iOS store version lookups. Each test builds a store URL,
 * creates a WWW request for it, waits for the download and parses the response text into a version
 * string. A test passes only when the parsed result differs from the default "1.0.0". If creating
 * the request throws, www stays null, no parsing happens and the test fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;

public class CheckStoreVersionTest
{
    [UnityTest]
    public IEnumerator GetAndroidStoreVersionTest()
    {
        string  url = checkUpdateScript.GetAndroidStoreUrl();
        string  result = "1.0.0";
        WWW     www = null;
        try
        {
            www = checkUpdateScript.CreateAndroidStoreWww( url );
        }
        catch( Exception e )
        {
            Debug.LogError( "ERROR checkUpdateScript exception " + e );
        }

        // Yielding the WWW suspends the test coroutine until the download completes.
        yield return www;

        if( null != www )
        {
            result = checkUpdateScript.GetAndroidStoreStringToVersion( www.text );
        }
        Assert.AreNotEqual( result, "1.0.0" );

        yield return null;
        // Use yield to skip a frame.
    }

    [UnityTest]
    public IEnumerator GetIosStoreVersionTest()
    {
        string  url = checkUpdateScript.GetIosStoreUrl();
        string  result = "1.0.0";
        WWW     www = null;
        try
        {
            www = checkUpdateScript.CreateIosStoreWww( url );
        }
        catch( Exception e )
        {
            Debug.LogError( "ERROR checkUpdateScript exception " + e );
        }

        yield return www;

        if( null != www )
        {
            result = checkUpdateScript.GetIosStoreStringToVersion( www.text );
        }
        Assert.AreNotEqual( result, "1.0.0" );

        yield return null;
        // Use yield to skip a frame.
    }
}
