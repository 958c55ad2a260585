/*
 * Recognises and parses certificate and key input in many encodings, and also checks PuTTY
 * key-file headers, tests text for Base64 layout, names format codes, splits certificate text and
 * downloads bytes over HTTP. ParseKeyInput first looks for PEM blocks and handles each tag. If
 * there are none, it tries the binary ASN.1 containers and then the text formats in a fixed order,
 * returning at the first one that does not throw. Each parsed item goes to the ResultSink as a
 * ParseResult. The caller's optional one-element arrays receive whether the input was file text
 * and a numeric format code. GetFormatName turns that code back into a label.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;

namespace ProviderMetadata
{
    internal sealed partial class KeyFileParser
    {
        /// <summary>
        /// Check if a file is a PuTTY private key file
        /// </summary>
        public static bool ParsePpkHeaders(string text, Hashtable headers, Hashtable sections)
        {
            // position is the scan cursor into text; the outer loop ends only once the position
            // returned by E reaches length.
            int position = 0, length = text.Length;
            // A one-element array, so the called method can hand a line back through line[0] next
            // to the position it returns.
            string[] line = { "" };

            while (position < length)
            {
                position = E(text, position, line);
                // Lines are trimmed before any test, so leading indentation and trailing CR or
                // spaces never reach a header name or value.
                line[0] = line[0].Trim();

                // Lines without a colon are skipped, so blank lines and stray text do not stop the
                // scan.
                if (line[0].Contains(":"))
                {
                    // The split is at the first colon only: "Comment: a:b" gives the name
                    // "Comment" and the value "a:b".
                    int index = line[0].IndexOf(":", StringComparison.Ordinal);
                    var name = line[0].Substring(0, index).Trim();
                    var value = line[0].Substring(index + 1).Trim();
               
                    // Every header is recorded, including the two line-count headers, so the
                    // checks below can test for "Public-Lines" and "Private-Lines" in headers.
                    DictionaryUtil.n(headers, name, value);
                    if (name.Equals("Public-Lines"))
                    {
                        // int.Parse throws on a value that is not numeric, so a malformed count
                        // ends the call with an exception rather than returning false.
                        var count = int.Parse(value);
                        var lines = "";

                        // The counted lines are taken right after the header and never tested for
                        // colons. They are joined with no separator: "AAAA" and "BBBB" become
                        // "AAAABBBB" under "Public" in sections.
                        for (index = 0; index < count; index++)
                        {
                            position = E(text, position, line);
                            line[0] = line[0].Trim();
                            lines += line[0];
                        }

                        DictionaryUtil.n(sections, "Public", lines);
                    }
                    else if (name.Equals("Private-Lines"))
                    {
                        // Same as the public block, but the joined lines are stored under
                        // "Private".
                        var count = int.Parse(value);
                        var lines = "";

                        for (index = 0; index < count; index++)
                        {
                            position = E(text, position, line);
                            line[0] = line[0].Trim();
                            lines += line[0];
                        }

                        DictionaryUtil.n(sections, "Private", lines);
                    }
                }
            }

            // Checking version 3 first means a text that carries both a version 3 header and an
            // older one is judged by the version 3 rules.
            if (headers.ContainsKey("PuTTY-User-Key-File-3"))
            {
                // All five headers must be present whatever the encryption; missing any one gives
                // false.
                if (!(headers.ContainsKey("Encryption") && headers.ContainsKey("Comment") && headers.ContainsKey("Public-Lines") && headers.ContainsKey("Private-Lines") && headers.ContainsKey("Private-MAC")))
                {
                    return false;
                }

                var keyType = (string)DictionaryUtil.U(headers, "PuTTY-User-Key-File-3");
                // The key type is the value of the version header. Equals is an ordinal,
                // case-sensitive match, so "SSH-RSA" is rejected.
                if (!(keyType.Equals("ssh-rsa") || keyType.Equals("ssh-dsa") || keyType.Equals("ssh-dss") || keyType.Equals("ssh-ed25519") || keyType.Equals("ssh-ed448") || keyType.Equals("ecdsa-sha2-nistp256") || keyType.Equals("ecdsa-sha2-nistp384") || keyType.Equals("ecdsa-sha2-nistp521")))
                {
                    return false;
                }

                var encryption = (string)DictionaryUtil.U(headers, "Encryption");
                // Encrypted version 3 files must also carry the key-derivation header and all four
                // Argon2 parameters. With any one missing the result is false.
                if (encryption.Equals("aes256-cbc"))
                {
                    return headers.ContainsKey("Key-Derivation") && headers.ContainsKey("Argon2-Memory") && headers.ContainsKey("Argon2-Passes") && headers.ContainsKey("Argon2-Parallelism") && headers.ContainsKey("Argon2-Salt");
                }
                else if (encryption.Equals("none"))
                {
                    // Any encryption value other than these two falls through to the final false.
                    return true;
                }
            }
            else if (headers.ContainsKey("PuTTY-User-Key-File-1") || headers.ContainsKey("PuTTY-User-Key-File-2"))
            {
                if (!(headers.ContainsKey("Encryption") && headers.ContainsKey("Comment") && headers.ContainsKey("Public-Lines") && headers.ContainsKey("Private-Lines") && headers.ContainsKey("Private-MAC")))
                {
                    return false;
                }

                // When both version 1 and version 2 headers exist, the version 1 value supplies
                // the key type.
                var keyType = headers.ContainsKey("PuTTY-User-Key-File-1") ? (string)DictionaryUtil.U(headers, "PuTTY-User-Key-File-1") : (string)DictionaryUtil.U(headers, "PuTTY-User-Key-File-2");
                if (!(keyType.Equals("ssh-rsa") || keyType.Equals("ssh-dsa") || keyType.Equals("ssh-dss") || keyType.Equals("ssh-ed25519") || keyType.Equals("ssh-ed448") || keyType.Equals("ecdsa-sha2-nistp256") || keyType.Equals("ecdsa-sha2-nistp384") || keyType.Equals("ecdsa-sha2-nistp521")))
                {
                    return false;
                }

                var encryption = (string)DictionaryUtil.U(headers, "Encryption");
                // Older versions need no key-derivation headers; only the encryption name is
                // checked.
                if (encryption.Equals("aes256-cbc") || encryption.Equals("none"))
                {
                    return true;
                }
            }

            // Reached when no version header was seen or an encryption value is not accepted.
            return false;
        }

        /// <summary>
        /// Short form with no logger and no output arrays. The certificate-plus-key step in
        /// ParseKeyInput calls it, so that nested pass never touches the caller's format or isFile.
        /// </summary>
        public static void ParseKeyData(ResultSink sink, byte[] data, string password)
        {
            ParseKeyInput(sink, data, password, null, null, null);
        }

        /// <summary>
        /// Tries decoders in a fixed order and reports every parsed item to sink. isFile and format
        /// are optional one-element arrays used as outputs. Neither a failed attempt nor total
        /// failure throws from the fallback chain; they are only logged.
        /// </summary>
        public static void ParseKeyInput(ResultSink sink, byte[] data, string password, ILogger2 logger, bool[] isFile, int[] format)
        {
            sink.da();

            bool isRawData = true;

            // Outputs are reset first. If every attempt fails, isFile stays false and format stays
            // 0, which GetFormatName reports as "User".
            if (isFile != null)
            {
                isFile[0] = false;
            }

            if (format != null)
            {
                format[0] = 0;
            }

            // Only inputs under 1024 bytes are tested for file text; larger inputs go on unchanged
            // and keep isRawData true.
            if (data.Length < 1024)
            {
                var fileText = StringHelper.LK(data);

                if (new Base64Checker(fileText).E())
                {
                    if (logger != null)
                    {
                        logger.m("Input data is in file format.\r\n");
                    }

                    // data is replaced here. isRawData becomes false, so every later format code
                    // uses the second value of its pair, e.g. 6 rather than 7 for PEM.
                    data = gk(fileText);

                    if (isFile != null)
                    {
                        isFile[0] = true;
                    }

                    isRawData = false;
                }
            }

            // text is built from data after any replacement above, so the PEM scan and the text
            // formats see the converted input.
            var text = StringHelper.Lu(data);
            NodeList tags = new NodeList(), tagHeaders = new NodeList(), bodies = new NodeList();

            // The PEM path. tags, tagHeaders and bodies are parallel lists with one entry per
            // block, read by the same index below.
            if (V(text, tags, tagHeaders, bodies))
            {
                if (logger != null)
                {
                    logger.m("Parsed PEM input data successfully.\r\n");
                }

                // These hold the last certificate and the last private key seen in the loop, for
                // the pairing step after it.
                X509Cert certificate = null;
                KeyData privateKey = null;

                // Each block is handled on its own and adds at most one result. When blocks of
                // different kinds are present, format ends up with the code of the last recognised
                // one.
                for (var i = 0; i < tags.O(); i++)
                {
                    var key = new KeyData();
                    var tag = (string)tags.g(i);
                    var headers = (Hashtable)tagHeaders.g(i);
                    var body = (byte[])bodies.g(i);

                    if (logger != null)
                    {
                        logger.m("current tag: " + tag + "\r\n");
                    }

                    // A PKCS7 block keeps the whole input as result.x, not just this block's body.
                    if (tag.Equals("PKCS7"))
                    {
                        var pkcs7 = new Pkcs7Data();
                        pkcs7.F(body);

                        if (format != null)
                        {
                            // For example, a PKCS7 block read from raw bytes gives 12, and from
                            // input converted above gives 11. GetFormatName maps both to "P7B".
                            format[0] = isRawData ? 12 : 11;
                        }

                        var result = new ParseResult();
                        result.d = pkcs7;
                        result.x = data;
                        sink.k(result);
                    }
                    else if (tag.Equals("CERTIFICATE"))
                    {
                        var cert = new X509Cert(body);

                        if (format != null)
                        {
                            format[0] = isRawData ? 7 : 6;
                        }

                        var result = new ParseResult();
                        result.W = cert;
                        result.x = StringHelper.q(body, "CERTIFICATE");
                        sink.k(result);
                        // Remembered for the pairing step; only CERTIFICATE blocks set this.
                        certificate = cert;
                    }
                    else if (tag.Equals("SSH2 ENCRYPTED PRIVATE KEY"))
                    {
                        // The password goes to the SSH2 encrypted-key reader; unencrypted SSH2
                        // public keys below take none.
                        g(key, body, password);

                        if (format != null)
                        {
                            format[0] = isRawData ? 7 : 6;
                        }

                        var result = new ParseResult();
                        result.E = key;
                        result.x = StringHelper.Lf(gO(key));
                        sink.k(result);
                    }
                    else if (tag.Equals("SSH2 PUBLIC KEY"))
                    {
                        QW(key, body);

                        if (format != null)
                        {
                            format[0] = isRawData ? 7 : 6;
                        }

                        var result = new ParseResult();
                        result.E = key;
                        result.x = StringHelper.Lf(gO(key));
                        sink.k(result);
                    }
                    else if (tag.Equals("OPENSSH PRIVATE KEY"))
                    {
                        Y(key, body, password);

                        if (format != null)
                        {
                            format[0] = isRawData ? 7 : 6;
                        }

                        var result = new ParseResult();
                        result.E = key;
                        result.x = StringHelper.Lf(gO(key));
                        sink.k(result);
                    }
                    else if (tag.Equals("ENCRYPTED PRIVATE KEY") || tag.Equals("PRIVATE KEY"))
                    {
                        // Both PKCS#8 tags share one call; the fourth argument is true only for
                        // the encrypted tag.
                        V(key, body, false, tag.Equals("ENCRYPTED PRIVATE KEY"), password);

                        if (format != null)
                        {
                            format[0] = isRawData ? 7 : 6;
                        }

                        var result = new ParseResult();
                        result.E = key;
                        result.x = StringHelper.Lf(gO(key));
                        sink.k(result);
                        // Private keys from this branch and from the three legacy private-key
                        // branches are remembered for pairing. Public keys never are.
                        privateKey = key;
                    }
                    else if (tag.Equals("PUBLIC KEY"))
                    {
                        Qt(key, StringHelper.Lu(StringHelper.q(body, "PUBLIC KEY")));

                        if (format != null)
                        {
                            format[0] = isRawData ? 7 : 6;
                        }

                        var result = new ParseResult();
                        result.E = key;
                        result.x = StringHelper.Lf(gO(key));
                        sink.k(result);
                    }
                    else
                    {
                        // Legacy tags may carry a DEK-Info header. Without it, cipher and iv stay
                        // null and go to U as null.
                        string cipher = null;
                        byte[] iv = null;

                        if (headers != null && DictionaryUtil.U(headers, "DEK-Info") != null)
                        {
                            // The DEK-Info value is split at the comma. The part before it becomes
                            // the cipher name and the part after it is used for the IV.
                            var dekInfo = StringHelper.L((string)DictionaryUtil.U(headers, "DEK-Info"), ",", true);
                            cipher = dekInfo[0];
                            iv = StringHelper.Y(8, StringHelper.Lq(dekInfo[1]));
                        }

                        if (tag.Equals("RSA PRIVATE KEY"))
                        {
                            // RSA, DSA and EC private keys share this path: U is given the
                            // password, cipher and iv, and the branches differ only in the number
                            // passed to R.
                            body = U(body, password, cipher, iv, false);
                            R(key, 1, body);

                            if (format != null)
                            {
                                format[0] = isRawData ? 7 : 6;
                            }

                            var result = new ParseResult();
                            result.E = key;
                            result.x = StringHelper.Lf(gO(key));
                            sink.k(result);
                            privateKey = key;
                        }
                        else if (tag.Equals("DSA PRIVATE KEY"))
                        {
                            body = U(body, password, cipher, iv, false);
                            R(key, 2, body);

                            if (format != null)
                            {
                                format[0] = isRawData ? 7 : 6;
                            }

                            var result = new ParseResult();
                            result.E = key;
                            result.x = StringHelper.Lf(gO(key));
                            sink.k(result);
                            privateKey = key;
                        }
                        else if (tag.Equals("EC PRIVATE KEY"))
                        {
                            body = U(body, password, cipher, iv, false);
                            R(key, 3, body);

                            if (format != null)
                            {
                                format[0] = isRawData ? 7 : 6;
                            }

                            var result = new ParseResult();
                            result.E = key;
                            result.x = StringHelper.Lf(gO(key));
                            sink.k(result);
                            privateKey = key;
                        }
                        else if (tag.Equals("RSA PUBLIC KEY"))
                        {
                            // The legacy public-key tags are parsed like "PUBLIC KEY" but with
                            // their own tag name, and they are not kept for pairing.
                            Qt(key, StringHelper.Lu(StringHelper.q(body, "RSA PUBLIC KEY")));

                            if (format != null)
                            {
                                format[0] = isRawData ? 7 : 6;
                            }

                            var result = new ParseResult();
                            result.E = key;
                            result.x = StringHelper.Lf(gO(key));
                            sink.k(result);
                        }
                        else if (tag.Equals("DSA PUBLIC KEY"))
                        {
                            Qt(key, StringHelper.Lu(StringHelper.q(body, "DSA PUBLIC KEY")));

                            if (format != null)
                            {
                                format[0] = isRawData ? 7 : 6;
                            }

                            var result = new ParseResult();
                            result.E = key;
                            result.x = StringHelper.Lf(gO(key));
                            sink.k(result);
                        }
                        else if (tag.Equals("EC PUBLIC KEY"))
                        {
                            Qt(key, StringHelper.Lu(StringHelper.q(body, "EC PUBLIC KEY")));

                            if (format != null)
                            {
                                format[0] = isRawData ? 7 : 6;
                            }

                            var result = new ParseResult();
                            result.E = key;
                            result.x = StringHelper.Lf(gO(key));
                            sink.k(result);
                        }
                        else if (tag.Equals("SECURITY KEY"))
                        {
                            // This branch parses the full input text with the password, not the
                            // block body. It sets format to 22 whatever isRawData is, and
                            // GetFormatName reports 22 as "Unknown".
                            var securityKey = new SecurityKeyData();
                            securityKey.GA(text, password);

                            if (format != null)
                            {
                                format[0] = 22;
                            }

                            var result = new ParseResult();
                            result.h = securityKey;
                            result.x = data;
                            sink.k(result);
                        }
                        else
                        {
                            // Unrecognised tags are only logged; nothing is sent to sink and
                            // format is not changed.
                            if (logger != null)
                            {
                                logger.m("Unknown PEM tag (" + tag + ") was ignored.\r\n");
                            }
                        }
                    }
                }

                // Pairing runs only when the input had exactly two blocks and both a certificate
                // and a private key were found. For example, CERTIFICATE plus RSA PRIVATE KEY adds
                // the two results above and then whatever the nested ParseKeyData call adds for
                // the combined bytes.
                if (tags.O() == 2 && certificate != null && privateKey != null)
                {
                    var combined = h(certificate.D.o, password, privateKey, null);
                    ParseKeyData(sink, combined, password);

                    if (format != null)
                    {
                        // The nested call passes no format array, so the PEM code is written here
                        // after it.
                        format[0] = isRawData ? 7 : 6;
                    }
                }
            }
            else
            {
                // The non-PEM path. Text that passes IsBase64Text replaces data, so the binary
                // attempts and the final SSH attempt see the converted bytes, while the text
                // attempts still use text.
                if (IsBase64Text(text))
                {
                    data = StringHelper.a(text);
                }

                // The four ASN.1 attempts run only when the validator accepts data. Each sits in
                // its own try block, and a failure is logged before the next attempt.
                if (Asn1Validator.m(data, true))
                {
                    try
                    {
                        var pfx = new PfxData();
                        pfx.S(data, password);

                        if (format != null)
                        {
                            format[0] = isRawData ? 3 : 2;
                        }

                        var result = new ParseResult();
                        result.F = pfx;
                        result.x = data;
                        sink.k(result);

                        if (logger != null)
                        {
                            logger.m("Successfully parsed ASN.1 input data as PFX certificate.\r\n");
                        }

                        return;
                    }
                    catch (Exception ex)
                    {
                        if (logger != null)
                        {
                            logger.m("Parsing ASN.1 input data as PFX certificate failed: " + ParseException.c(ex) + "\r\n");
                        }

                        // A ParseException with code 500 from the PFX reader stops the whole
                        // chain, with format set to PFX and no result sent to sink. Any other
                        // failure moves on to the X.509 attempt.
                        if (ex is ParseException && ((ParseException)ex).U() == 500)
                        {
                            if (format != null)
                            {
                                format[0] = isRawData ? 3 : 2;
                            }

                            return;
                        }
                    }

                    // Same bytes, now read as a single X.509 certificate.
                    try
                    {
                        var cert = new X509Cert(data);

                        if (format != null)
                        {
                            format[0] = isRawData ? 7 : 6;
                        }

                        var result = new ParseResult();
                        result.W = cert;
                        result.x = StringHelper.q(data, "CERTIFICATE");
                        sink.k(result);

                        if (logger != null)
                        {
                            logger.m("Successfully parsed ASN.1 input data as X509 certificate.\r\n");
                        }

                        return;
                    }
                    catch (Exception ex)
                    {
                        if (logger != null)
                        {
                            logger.m("Parsing ASN.1 input data as X509 certificate failed: " + ParseException.c(ex) + "\r\n");
                        }
                    }

                    // Then as PKCS7 certificate data, with the same 12/11 codes as the PEM PKCS7
                    // tag.
                    try
                    {
                        var pkcs7 = new Pkcs7Data();
                        pkcs7.F(data);

                        if (format != null)
                        {
                            format[0] = isRawData ? 12 : 11;
                        }

                        var result = new ParseResult();
                        result.d = pkcs7;
                        result.x = data;
                        sink.k(result);

                        if (logger != null)
                        {
                            logger.m("Successfully parsed ASN.1 input data as P7B certificate.\r\n");
                        }

                        return;
                    }
                    catch (Exception ex)
                    {
                        if (logger != null)
                        {
                            logger.m("Parsing ASN.1 input data as P7B certificate failed: " + ParseException.c(ex) + "\r\n");
                        }
                    }

                    // The last ASN.1 attempt reads the bytes with the password and uses codes 21
                    // and 20, which GetFormatName reports as "BCFKS".
                    try
                    {
                        var bcfks = new BcfksData();
                        bcfks.q(data, password);

                        if (format != null)
                        {
                            format[0] = isRawData ? 21 : 20;
                        }

                        var result = new ParseResult();
                        result.S = bcfks;
                        result.x = data;
                        sink.k(result);

                        if (logger != null)
                        {
                            logger.m("Successfully parsed ASN.1 input data as PFX certificate.\r\n");
                        }

                        return;
                    }
                    catch (Exception ex)
                    {
                        if (logger != null)
                        {
                            logger.m("Parsing ASN.1 input data as BCFKS certificate failed: " + ParseException.c(ex) + "\r\n");
                        }
                    }
                }

                // The text formats are reached when the ASN.1 check rejects data or all four ASN.1
                // attempts threw. Each one returns on success.
                try
                {
                    NodeList certificates = new NodeList(), keys = new NodeList();
                    // a fills the two lists from the text; any exception it throws skips to the
                    // next format before format is written.
                    a(text, certificates, keys);

                    if (format != null)
                    {
                        format[0] = isRawData ? 17 : 16;
                    }

                    // One result per certificate, then one per key. If both lists come back empty,
                    // the call still returns here with the XML code set and nothing sent to sink.
                    for (var i = 0; i < certificates.O(); i++)
                    {
                        var result = new ParseResult();
                        result.W = (X509Cert)certificates.g(i);
                        result.x = StringHelper.q(result.W.k(), "CERTIFICATE");
                        sink.k(result);
                    }

                    for (var i = 0; i < keys.O(); i++)
                    {
                        var result = new ParseResult();
                        result.E = (KeyData)keys.g(i);
                        result.x = StringHelper.Lf(gO(result.E));
                        sink.k(result);
                    }

                    if (logger != null)
                    {
                        logger.m("Successfully parsed ASCII input data as XML.\r\n");
                    }

                    return;
                }
                catch (Exception ex)
                {
                    if (logger != null)
                    {
                        logger.m("Parsing input data as XML failed: " + ParseException.c(ex) + "\r\n");
                    }
                }

                try
                {
                    var key = new KeyData();
                    // The PPK reader gets the password, unlike the JWK and OpenSSH readers after
                    // it.
                    b(key, text, password);

                    if (format != null)
                    {
                        format[0] = isRawData ? 15 : 14;
                    }

                    var result = new ParseResult();
                    result.E = key;
                    result.x = StringHelper.Lf(gO(key));
                    sink.k(result);

                    if (logger != null)
                    {
                        logger.m("Successfully parsed ASCII input data as PPK.\r\n");
                    }

                    return;
                }
                catch (Exception ex)
                {
                    if (logger != null)
                    {
                        logger.m("Parsing input data as PPK failed: " + ParseException.c(ex) + "\r\n");
                    }

                    // A failure whose message equals PpkErrorText ends the chain with the PPK code
                    // set and no result. Any other PPK failure goes on to the JWK attempt.
                    if (ParseException.c(ex).Equals(PpkErrorText))
                    {
                        if (format != null)
                        {
                            format[0] = isRawData ? 15 : 14;
                        }

                        return;
                    }
                }

                try
                {
                    var key = new KeyData();
                    // Then as JWK text, with codes 19 and 18.
                    QE(key, text);

                    if (format != null)
                    {
                        format[0] = isRawData ? 19 : 18;
                    }

                    var result = new ParseResult();
                    result.E = key;
                    result.x = StringHelper.Lf(gO(key));
                    sink.k(result);

                    if (logger != null)
                    {
                        logger.m("Successfully parsed ASCII input data as JWK.\r\n");
                    }

                    return;
                }
                catch (Exception ex)
                {
                    if (logger != null)
                    {
                        logger.m("Parsing input data as JWK failed: " + ParseException.c(ex) + "\r\n");
                    }
                }

                try
                {
                    var key = new KeyData();
                    // Then as an OpenSSH public-key line. Raw input gives 10 and converted input
                    // gives 13; GetFormatName maps both to "SSH Public Key".
                    Qm(key, text);

                    if (format != null)
                    {
                        format[0] = isRawData ? 10 : 13;
                    }

                    var result = new ParseResult();
                    result.E = key;
                    result.x = StringHelper.Lf(gO(key));
                    sink.k(result);

                    if (logger != null)
                    {
                        logger.m("Successfully parsed ASCII input data as OpenSSH public key.\r\n");
                    }

                    return;
                }
                catch (Exception ex)
                {
                    if (logger != null)
                    {
                        logger.m("Parsing input data as OpenSSH public key failed: " + ParseException.c(ex) + "\r\n");
                    }
                }

                try
                {
                    var key = new KeyData();
                    // The final attempt uses the data bytes, not text, and reports the same SSH
                    // public-key codes.
                    QW(key, data);

                    if (format != null)
                    {
                        format[0] = isRawData ? 10 : 13;
                    }

                    var result = new ParseResult();
                    result.E = key;
                    result.x = StringHelper.Lf(gO(key));
                    sink.k(result);

                    if (logger != null)
                    {
                        logger.m("Successfully parsed ASCII input data as SSH public key without header.\r\n");
                    }

                    return;
                }
                catch (Exception ex)
                {
                    if (logger != null)
                    {
                        logger.m("Parsing input data as SSH public key without header failed: " + ParseException.c(ex) + "\r\n");
                    }
                }

                // Reaching here means every attempt threw. Only a log line marks it: nothing is
                // thrown, and format keeps the 0 set at the start.
                if (logger != null)
                {
                    logger.m("All attempts to parse the input data failed.\n");
                }
            }
        }

        /// <summary>
        /// Accepts runs of Base64 alphabet characters separated by whitespace runs that contain a
        /// line break, with up to two '=' only at the end. The total count, padding included, must
        /// be a non-zero multiple of four.
        /// </summary>
        public static bool IsBase64Text(string text)
        {
            var i = 0;
            var length = text.Length;

            char ch = ' ';
            // If hV moves i to the end, there are no characters to judge and the result is false.
            i = hV(text, i);

            if (i >= length)
            {
                return false;
            }

            var count = 0;

            // Each pass reads one run of alphabet characters, then decides on the character that
            // stopped it.
            while (true)
            {
                while (i < length)
                {
                    ch = text[i];

                    if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z') || ch == '+' || ch == '/' || (ch >= '0' && ch <= '9'))
                    {
                        i++;
                        count++;
                    }
                    else
                    {
                        break;
                    }
                }

                // Input that ends inside an alphabet run skips the padding and separator checks
                // and goes straight to the final count test.
                if (i >= length)
                {
                    break;
                }

                // A whitespace run between characters must contain CR or LF: "QUJD\nREVG" goes on
                // scanning, but "QUJD REVG" returns false.
                if (ch == ' ' || ch == '\t' || ch == '\r' || ch == '\n')
                {
                    var hasLineBreak = false;
                    while (i < length && (ch == ' ' || ch == '\t' || ch == '\r' || ch == '\n'))
                    {
                        hasLineBreak = hasLineBreak || (ch == '\r' || ch == '\n');
                        i++;

                        if (i < length)
                        {
                            ch = text[i];
                        }
                    }

                    // Whitespace that runs to the end of the text ends the scan normally.
                    if (i >= length)
                    {
                        break;
                    }

                    if (!hasLineBreak)
                    {
                        return false;
                    }

                    continue;
                }

                // Padding is one or two '=' and always ends the scan. Anything after it other than
                // what hV moves past makes the result false.
                if (ch == '=')
                {
                    i++;
                    count++;

                    if (i < length && text[i] == '=')
                    {
                        i++;
                        count++;
                    }

                    break;
                }

                // Any other character, such as '-' or '.', rejects the text at once.
                return false;
            }

            i = hV(text, i);
            // Examples: "QUJD\r\nREVG" counts 8 and passes; "QUI=" counts 4 and passes; "QUJ"
            // counts 3 and fails.
            return i >= length && count > 0 && count % 4 == 0;
        }

        /// <summary>
        /// Returns a string description of the certificate source, e.g., from the user store or file.
        /// </summary>
        public static string GetFormatName(int format)
        {
            // Codes come in pairs, the higher or first one for raw input and the other for
            // converted file text, e.g. 7 and 6 both give "PEM". ParseKeyInput never writes 1, 4,
            // 5, 8, 9 or 99, and 22 falls to "Unknown".
            switch (format)
            {
                case 0:
                    return "User";
                case 1:
                    return "Machine";
                case 2:
                case 3:
                    return "PFX";
                case 4:
                case 5:
                    return "JKS";
                case 6:
                case 7:
                    return "PEM";
                case 8:
                case 9:
                    return "Public Key";
                case 11:
                case 12:
                    return "P7B";
                case 10:
                case 13:
                    return "SSH Public Key";
                case 14:
                case 15:
                    return "PPK";
                case 16:
                case 17:
                    return "XML";
                case 18:
                case 19:
                    return "JWK";
                case 20:
                case 21:
                    return "BCFKS";
                case 99:
                    return "Auto";
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Split certificates by searching for "-----BEGIN CERTIFICATE-----" strings.
        /// </summary>
        public static string[] SplitCertificates(string text)
        {
            var parts = new CertificateSplitter();

            // start marks the beginning of the current piece; next is where the search for the
            // marker resumes.
            var start = 0;
            var next = 0;

            while (true)
            {
                // An ordinal search from next, so the marker must match exactly, including case.
                next = text.IndexOf("-----BEGIN CERTIFICATE-----", next, StringComparison.Ordinal);

                // A marker found past start closes the current piece at that marker, and start
                // moves to it, so every later piece begins with its own marker. Text before the
                // first marker becomes its own piece.
                if (next > start)
                {
                    parts.S(StringHelper.II(text, start, next));
                    start = next;
                }
                else if (next < 0)
                {
                    // With no further marker, the rest of the text from start is added as the last
                    // piece. With no marker at all, the whole text from 0 is that one piece.
                    if (start >= 0)
                    {
                        parts.S(StringHelper.Aw(text, start));
                    }

                    break;
                }

                // Moving one past the match makes the next search find a later marker. When the
                // text starts with a marker at 0, this also skips it without making an empty
                // piece.
                next++;
            }

            return parts.a();
        }

        /// <summary>
        /// Fetches the URL with a GET request that follows redirects, and copies the body into
        /// memory in 4096-byte chunks, but only when the status is 200.
        /// </summary>
        private static byte[] gs(string url)
        {
            HttpWebRequest request = null;
            HttpWebResponse response = null;

            MemoryStream output = new MemoryStream();

            try
            {
                request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                request.AllowAutoRedirect = true;

                response = (HttpWebResponse)request.GetResponse();

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    Stream stream = response.GetResponseStream();
                    byte[] buffer = new byte[4096];
                    int read;
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Only the response is closed here, whether or not the read succeeded.
                if (response != null)
                {
                    response.Close();
                }
            }

            // Any exception is swallowed, so a failed request, a non-200 status or an empty body
            // all give an empty array rather than an error.
            return output.ToArray();
        }

        /// <summary>
        /// Forwards every argument unchanged to F, adding false as the last argument, and returns
        /// its status value.
        /// </summary>
        public static uint ParseFile(KeyContext context, NodeList nodes, string path, string name, int index, string prefix, string suffix, string[] keys, string[] values)
        {
            var result = F(context, nodes, path, name, index, prefix, suffix, keys, values, false);
            return result;
        }
    }
}
