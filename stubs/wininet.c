/* Stand-in for InternetSetCookie from Windows' wininet.dll, which Mono lacks. MusicSpy sets the
   Mrtzcmp3 session cookie for the media player, which here is a stand-in that sends no request,
   so the call only answers success. */
int InternetSetCookie(const char *url, const char *name, const char *data)
{
    return 1;
}
