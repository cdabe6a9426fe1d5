/*
 * Checks DownloadRequest against one served file of 100000 'x' characters followed by "end". The
 * tests cover hash checking, retries with waits between attempts, the 404 path and cancellation.
 * Each test builds a request, hooks its events, sends it and runs frames until its Status reaches
 * Succeeded, Failed or Canceled.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

public class DownloadTests : GameTest
{
    private const string URL = "https://cdn.example.com/files/data.txt";
    /// <summary>
    /// The "end" suffix lets a test see that Text holds the whole body.
    /// </summary>
    private static readonly byte[] DATA = Encoding.UTF8.GetBytes(new string('x', 100000) + "end");

    public DownloadTests()
    {
        start_web_stand_in();
        serve("cdn.example.com", "files/data.txt", DATA);
        start_game();
    }

    private static void download(DownloadRequest request)
    {
        request.send();
        run_until(() => request.Status == DownloadRequest.RequestStatus.Succeeded || request.Status == DownloadRequest.RequestStatus.Failed
                        || request.Status == DownloadRequest.RequestStatus.Canceled, 20.0f, 2, 0.02f);
    }

    [Fact]
    public void download_gets_the_bytes_with_progress_and_md5_check()
    {
        // Convert.ToHexString gives uppercase hex, while the hash reported on failure is
        // lowercase, so the test expects the check to ignore case.
        var request = new DownloadRequest(URL, 2, Convert.ToHexString(MD5.HashData(DATA)));
        var progress = new List<float>();
        bool succeeded = false;
        request.on_progress_update_event += progress.Add;
        request.on_succeeded_event += (r) => succeeded = true;
        download(request);
        Assert.Equal(DownloadRequest.RequestStatus.Succeeded, request.Status);
        Assert.True(succeeded);
        Assert.Equal(DATA, request.Data);
        Assert.EndsWith("end", request.Text);
        Assert.Equal(200, request.ResponseCode);
        // The last progress value reported is 1.0 once the body is complete.
        Assert.Equal(1.0f, progress[progress.Count - 1]);
    }

    [Fact]
    public void wrong_md5_fails_after_the_retries()
    {
        // With 1 as the second argument the hash check runs twice, once per attempt, before the
        // request fails.
        var request = new DownloadRequest(URL, 1, "00000000000000000000000000000000");
        var hashes = new List<string>();
        request.on_hash_failed_event += (r, hash) => hashes.Add(hash);
        download(request);
        Assert.Equal(DownloadRequest.RequestStatus.Failed, request.Status);
        Assert.Equal("Failed hash check", request.ErrorMessage);
        string computed = Convert.ToHexString(MD5.HashData(DATA)).ToLowerInvariant();
        // Each failed check reports the hash it computed, in lowercase.
        Assert.Equal(new[] { computed, computed }, hashes);
    }

    [Fact]
    public void missing_file_is_retried_after_the_intervals_then_fails_with_404()
    {
        var request = new DownloadRequest("https://cdn.example.com/files/missing.txt", 2);
        int failures = 0;
        request.on_failed_event += (r) => failures++;
        float started = Time.time;
        download(request);
        Assert.Equal(DownloadRequest.RequestStatus.Failed, request.Status);
        Assert.Equal(404, request.ResponseCode);
        // on_failed_event fires once, after the last attempt, not once per 404.
        Assert.Equal(1, failures);
        // The test expects at least 4 + 8 seconds between the first try and the failure, with 12
        // seconds of slack above that.
        Assert.InRange(Time.time - started, 4.0f + 8.0f, 4.0f + 8.0f + 12.0f);
    }

    [Fact]
    public void cancel_ends_the_download_canceled()
    {
        var request = new DownloadRequest("https://cdn.example.com/files/missing.txt", 2);
        request.send();
        // Cancels after the first 404, while the request is still between attempts.
        run_until(() => request.ResponseCode == 404);
        request.cancel();
        // A canceled request ends as Canceled with that message, not as Failed.
        run_until(() => request.Status == DownloadRequest.RequestStatus.Canceled);
        Assert.Equal(DownloadRequest.RequestStatus.Canceled, request.Status);
        Assert.Equal("Canceled", request.ErrorMessage);
    }
}
